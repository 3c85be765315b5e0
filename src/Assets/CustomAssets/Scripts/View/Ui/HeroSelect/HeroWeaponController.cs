/*
 * Shows the selected hero's weapon model under WeaponRoot and may switch the hero's animator to a
 * state taken from the weapon's model name. When SetHeroWeapon gets a new id, it clears the root
 * and starts an asynchronous load. The _loadRequest counter, shared with the load callback, drops
 * results from superseded loads. Awake caches the animator used by state changes.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.Player;
using Com.Albetro.Cod.Protocol;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroWeaponController : MonoBehaviour
    {
        [SerializeField] protected Transform WeaponRoot;

        private Animator _animator;
        private long _weaponId;
        private int _loadRequest;

        public void SetHeroWeapon(long weaponId)
        {
            WeaponInfo weaponInfo = PlayerModel.PlayerData.GetWeaponInfoByLongId(weaponId);
            if (weaponInfo != null)
            {
                string[] splitStr = weaponInfo.getWeaponBasic().ModelName.Split('_');
                // The state is the third underscore-separated part, uppercased: "a_b_rifle" gives
                // "RIFLE". Names with other part counts leave the state unchanged.
                if (splitStr.Length == 3)
                {
                    ModelAnimatorChangeState(splitStr[2].ToUpper());
                }
            }

            if (_weaponId != weaponId)
            {
                // Bumping the counter invalidates any pending load, so its callback won't attach a
                // stale model. An unknown id just leaves the root empty.
                _loadRequest++;
                foreach (Transform child in WeaponRoot)
                {
                    Destroy(child.gameObject);
                }

                if (weaponInfo != null)
                {
                    LoadWeaponByName(weaponInfo.getWeaponBasic().ModelName);
                }
            }

            // The id is stored even when no info was found, so repeating it won't clear the root
            // again.
            _weaponId = weaponId;
        }

        private void ModelAnimatorChangeState(string stateName)
        {
            if (_animator != null)
            {
                _animator.CrossFadeInFixedTime(stateName, 0);
            }
        }

        private void LoadWeaponByName(string weaponName)
        {
            string path = FileUtil.GetFileFullPath(weaponName);
            // The value captured here is compared in the callback, so only the newest request
            // attaches its model.
            int request = _loadRequest;
            Foundation.Res.Assets.LoadAsync<GameObject>(path, delegate (GameObject t)
            {
                if (t != null && request == _loadRequest)
                {
                    GameObject weapon = Utility.AddChildGameObjectAsLastSibling(t, WeaponRoot, null);
                    weapon.transform.ChangeLayersRecursively("UI");
                    weapon.transform.localEulerAngles = new Vector3(90, 0, 0);
                }
            }, true);
        }

        protected void Awake()
        {
            // If no child has an Animator, state changes are skipped.
            _animator = GetComponentInChildren<Animator>();
        }
    }
}
