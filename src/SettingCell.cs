/*
 * Button cell that only logs its inspector-set Type when clicked. The listener is added on enable
 * and removed on disable, so it never stacks.
 */
using Assets.CustomAssets.Scripts.Foundation.Sound;
using CustomAssets.Scripts.Foundation.VersionBranch;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingCell : MonoBehaviour
{
    [SerializeField]
    protected Button FunButton;

    public int Type;

    protected void OnEnable()
    {
        FunButton.onClick.AddListener(ButtonClick);
    }

    protected void OnDisable()
    {
        FunButton.onClick.RemoveListener(ButtonClick);
    }

    private void ButtonClick()
    {
        Debug.Log("ButtonClick Type= "+ Type);
    }
}
