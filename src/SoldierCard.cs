/*
 * A card showing one arms type from its ArmsData: name, population cost, card sprite and the
 * number the player owns. A locked type shows the lock overlay and a count of 0. An unlocked type
 * with no ArmyInfo entry also shows 0. The info button opens SoldierInfoView with the stored
 * ArmsData in the popup layer, so SetArmsData must run before a click.
 */
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Manager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.View.UiManager;
using Com.Albetro.Cod.Protocol;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

public class SoldierCard : MonoBehaviour
{
    [SerializeField]
    protected Image SoldierImg;
    [SerializeField]
    protected Text CountNum;
    [SerializeField]
    protected Text SoldierName;
    [SerializeField]
    protected Text CostTxt;
    [SerializeField]
    protected Button InfoBtn;
    [SerializeField]
    protected GameObject Lock;
    public int CanTrainCom = 10;
    private ArmsData _ad;
    private bool _isTrain;

    private void Start()
    {
        InfoBtn.onClick.AddListener(OnInfoClick);
    }

    private void OnInfoClick()
    {
        CODWindowManager.Instance.Open(UiViewEnum.SoldierInfoView,_ad,WindowLayer.Popup,WindowAni.DefaultOpen);
    }

    public void SetTrainData()
    {
        _isTrain = true;
    }

    public void SetArmsData(ArmsData ad)
    {
        _ad = ad;
        SoldierName.text = LangUtil.GetString(ad.Name);
        CostTxt.text = LangUtil.GetString("UI_Hero_Cost") + "<color=#ff7800>" + _ad.PopulationCost + "</color>";
        // The card art uses the icon name plus a "_Card" suffix, while the other views load the
        // plain icon name.
        SoldierImg.sprite = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Sprite>("Ui/Soldier/Sprites/" + _ad.Icon + "_Card");
        if (!ArmyManager.CheckUnlock(PlayerModel.PlayerData, ad.Id))
        {
            Lock.gameObject.SetActive(true);
            // Concatenating 0 with string.Empty yields the text "0".
            CountNum.text = 0 + string.Empty;
            return;
        }
        Lock.gameObject.SetActive(false);
        // This lookup is reached only for unlocked types; it can still return null when the player
        // owns none of them.
        ArmyInfo armyInfo = PlayerModel.PlayerData.GetArmsDataById(_ad.Id);
        if (armyInfo == null)
        {
            CountNum.text = 0 + string.Empty;
            return;
        }
        CountNum.text = armyInfo.Count.ToString("n0");
    }
}
