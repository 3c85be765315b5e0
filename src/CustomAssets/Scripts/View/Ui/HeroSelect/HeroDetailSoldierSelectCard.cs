/*
 * Panel for choosing which troop type a hero leads. SetData shows a toggle for each arms category
 * the hero's data allows, with 1, 2, 3 and 4 mapping to SoldierTog, TankTog, MachaTog and
 * PlaneTog. It then picks a category to open and fills the scroll list with the player's troops of
 * that category, the hero's current troop first and marked selected. Clicking an entry raises a
 * static event, which this card turns into a PlayerNetManager.SaveSoldier call before hiding
 * itself.
 */
using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using CustomAssets.Scripts.View.Components;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroDetailSoldierSelectCard : MonoBehaviour
    {
        [SerializeField] protected Button CloseBtn;
        [SerializeField] protected CodToggle TankTog;
        [SerializeField] protected CodToggle PlaneTog;
        [SerializeField] protected CodToggle MachaTog;
        [SerializeField] protected CodToggle SoldierTog;
        [SerializeField] protected ScrollRect Scrol;
        [SerializeField] protected HeroDetailSoldierSelectRect Rect;

        private ProtoHero _ph;

        /// <summary>
        /// Entries currently in the scroll list; they are destroyed and rebuilt on each category
        /// change.
        /// </summary>
        private readonly List<HeroDetailSoldierSelectRect> _list = new List<HeroDetailSoldierSelectRect>();


        void OnEnable()
        {
            // The event is static and shared by all entries, so only an enabled card subscribes.
            HeroDetailSoldierSelectRect.SoldierForHeroSelect += SoldierForHeroSelect;
        }

        void OnDisable()
        {
            HeroDetailSoldierSelectRect.SoldierForHeroSelect -= SoldierForHeroSelect;
        }

        private void SoldierForHeroSelect(ArmyInfo obj)
        {
           // Saves the chosen troop id for this hero, then hides the panel; the entries stay until
           // the next category change.
           PlayerNetManager.SaveSoldier(_ph.KeyId,obj.ArmsId);
            OnCloseClick();
        }

        void Start()
        {
            CloseBtn.onClick.AddListener(OnCloseClick);
            // Each callback acts only when its toggle turns on, passing that toggle's category id
            // to OnTypeSelect.
            TankTog.onValueChanged = OnTankSelect;
            PlaneTog.onValueChanged = OnPlaneSelect;
            MachaTog.onValueChanged = OnMaChaSelect;
            SoldierTog.onValueChanged = OnSoldierSelect;
        }

        private void OnCloseClick()
        {
            gameObject.SetActive(false);
        }

        private void OnTankSelect(bool obj)
        {
            if (obj)
            {
                OnTypeSelect(2);
            }
        }
        private void OnPlaneSelect(bool obj)
        {
            if (obj)
            {
                OnTypeSelect(4);
            }
        }
        private void OnMaChaSelect(bool obj)
        {
            if (obj)
            {
                OnTypeSelect(3);
            }
        }
        private void OnSoldierSelect(bool obj)
        {
            if (obj)
            {
                OnTypeSelect(1);
            }
        }

        private void OnTypeSelect(int typeid)
        {
            // The hero's current troop goes first when it belongs to this category. If the player
            // owns none of it, a placeholder with count 0 is listed so the current choice is still
            // visible.
            List<ArmyInfo> list= new List<ArmyInfo>();
            ArmsData data = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(_ph.ArmsId);
            if (data != null&&data.Type==typeid)
            {
                ArmyInfo ai = PlayerModel.PlayerData.GetArmyInfoByArmsId(_ph.ArmsId);
                if (ai == null)
                {
                    ai = new ArmyInfo();
                    ai.ArmsId = _ph.ArmsId;
                    ai.Count = 0;
                }
                list.Add(ai);
            }
            Dictionary<int, ArmyInfo> armys = PlayerModel.PlayerData.ArmyDic;
            foreach (KeyValuePair<int, ArmyInfo> info in armys)
            {
                // Skipped because the hero's current troop was already added above.
                if(info.Key==_ph.ArmsId)
                    continue;
                ArmsData ad = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(info.Value.ArmsId);
                if (ad.Type == typeid)
                {
                    list.Add(info.Value);
                }
            }
            // Unity's Destroy removes the objects at the end of the frame, while the list is
            // cleared now so the new entries start from an empty list.
            foreach (HeroDetailSoldierSelectRect rect in _list)
            {
                Destroy(rect.gameObject);
            }
            _list.Clear();
            foreach (ArmyInfo info in list)
            {
                // Clones the Rect template as the last child of the scroll content.
                HeroDetailSoldierSelectRect rect = Utility.AddChildAsLastSibling<HeroDetailSoldierSelectRect>(Rect, Scrol.content, null);
                rect.SetData(info);
                // The hero's current troop is marked selected, which also disables its button.
                if (_ph.ArmsId == info.ArmsId)
                {
                    rect.SetSelect(true);
                }
                _list.Add(rect);
            }
        }

        public void SetData(ProtoHero ph)
        {
            _ph = ph;

            // All toggles are hidden and switched off first, so nothing from a previously shown
            // hero remains.
            TankTog.gameObject.SetActive(false);
            PlaneTog.gameObject.SetActive(false);
            MachaTog.gameObject.SetActive(false);
            SoldierTog.gameObject.SetActive(false);

            TankTog.IsOn = false;
            PlaneTog.IsOn = false;
            MachaTog.IsOn = false;
            SoldierTog.IsOn = false;

            HeroList heroList = GdsManager.Instance.GetGds<GdsHeroList>().GetItemById(ph.TypeId);
            int id = 1;//默认1为步兵
            // Later entries win: id ends as the last type in ArmsType that the player has troops
            // of, so ArmsType [1, 2] with only tanks owned gives 2.
            foreach (int i in heroList.ArmsType)
            {
                if (PlayerModel.PlayerData.HasArmyByType(i)) { id = i; }
                switch (i)
                {
                    case 2:
                        TankTog.gameObject.SetActive(true);
                        break;
                    case 4:
                        PlaneTog.gameObject.SetActive(true);
                        break;
                    case 3:
                        MachaTog.gameObject.SetActive(true);
                        break;
                    case 1:
                        SoldierTog.gameObject.SetActive(true);
                        break;
                }
            }
            ArmsData armsData = GdsManager.Instance.GetGds<GdsArmsData>().GetItemById(ph.ArmsId);
            // The hero's current troop type overrides the choice above when its data is found.
            if (armsData != null) { id = armsData.Type; }
            // An id outside 1 to 4 turns on no toggle, but the list below is still filled for it.
            switch (id)
            {
                case 1: SoldierTog.IsOn = true; break;
                case 2: TankTog.IsOn = true; break;
                case 3: MachaTog.IsOn = true; break;
                case 4: PlaneTog.IsOn = true; break;
                    
            }

            OnTypeSelect(id);
        }

    }
}
