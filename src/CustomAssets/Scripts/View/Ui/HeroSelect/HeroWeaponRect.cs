/*
 * A button for one weapon that stores the weapon's info and passes it to the WeaponClick callback
 * when pressed. The info comes from the caller or from a lookup by its long id in the player
 * model.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class HeroWeaponRect : MonoBehaviour
{
    [SerializeField] protected Button Btn;
    [SerializeField] protected Image Img;

    public Action<Com.Albetro.Cod.Protocol.WeaponInfo> WeaponClick;

    private Com.Albetro.Cod.Protocol.WeaponInfo _wi;

    private void Start()
    {
        Btn.onClick.AddListener(OnWeaponClick);
    }

    private void OnWeaponClick()
    {
        // Without a subscriber the click does nothing.
        if (WeaponClick != null)
        {
            WeaponClick(_wi);
        }
    }
    
    public void SetData(Com.Albetro.Cod.Protocol.WeaponInfo wi)
    {
        _wi = wi;
        if (_wi == null)
        {
            return;
        }
    }

    /// <summary>
    /// The info looked up by id is passed straight to the other overload; a null result is stored
    /// as it is.
    /// </summary>
    public void SetData(long id)
    {
        SetData(Assets.CustomAssets.Scripts.Model.Player.PlayerModel.PlayerData.GetWeaponInfoByLongId(id));
    }

    
}
}
