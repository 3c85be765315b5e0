/*
 * A debug menu item with six buttons, each of which calls ElvaUtil.Instance with the current
 * player's name, the player's id as a string and ElvaUtil's ServerId. The buttons differ in which
 * method they call (ShowFAQs, ShowElva or ShowElvaOP), in the fourth string argument ("0" or "1"),
 * in an optional nested config dictionary, and in a trailing 2 on the last button. Listeners are
 * added in OnEnable and removed in OnDisable, so enabling the item again does not stack duplicate
 * handlers.
 */
using Assets.CustomAssets.Scripts.Model._3rd;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.Player;
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.DebugMenu;
using System.Collections.Generic;

public class DebugMenuElvaItem : DebugMenuItemBase
{
    [SerializeField] protected Button ShowFAQsButton;

    [SerializeField] protected Button ShowElva1Button;
    [SerializeField] protected Button ShowElva2Button;

    [SerializeField] protected Button ShowElvaOP1Button;
    [SerializeField] protected Button ShowElvaOP2Button;
    [SerializeField] protected Button ShowElvaOP3Button;

    /// <summary>
    /// PlayerModel.PlayerData is read on every access, so each click uses the player data current
    /// at that moment.
    /// </summary>
    private PlayerData Player { get { return PlayerModel.PlayerData; } }

    protected override void OnEnable()
    {
        base.OnEnable();

        ShowFAQsButton.onClick.AddListener(OnShowFAQsButton);
        ShowElva1Button.onClick.AddListener(OnShowElva1Button);
        ShowElva2Button.onClick.AddListener(OnShowElva2Button);
        ShowElvaOP1Button.onClick.AddListener(OnShowElvaOP1Button);
        ShowElvaOP2Button.onClick.AddListener(OnShowElvaOP2Button);
        ShowElvaOP3Button.onClick.AddListener(OnShowElvaOP3Button);
    }

    /// <summary>
    /// Each RemoveListener must name the same method that OnEnable added. Otherwise the handler
    /// would stay attached and fire again after the next OnEnable.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        ShowFAQsButton.onClick.RemoveListener(OnShowFAQsButton);
        ShowElva1Button.onClick.RemoveListener(OnShowElva1Button);
        ShowElva2Button.onClick.RemoveListener(OnShowElva2Button);
        ShowElvaOP1Button.onClick.RemoveListener(OnShowElvaOP1Button);
        ShowElvaOP2Button.onClick.RemoveListener(OnShowElvaOP2Button);
        ShowElvaOP3Button.onClick.RemoveListener(OnShowElvaOP3Button);
    }

    private void OnShowFAQsButton()
    {
        ElvaUtil.Instance.ShowFAQs();
    }

    private void OnShowElva1Button()
    {
        // This variant passes "0" and no config dictionary.
        ElvaUtil.Instance.ShowElva(Player.Name, Player.Id.ToString(), ElvaUtil.Instance.ServerId, "0");
    }

    private void OnShowElva2Button()
    {
        // This builds a two-level config: "hello" maps to a dictionary with one key holding a list
        // of two strings, and "unity" maps to "1".
        var nestedData = new Dictionary<string, object>();

        var nestedList = new List<string>();
        nestedList.Add("czx11");
        nestedList.Add("czx22");
        nestedData.Add("sqq11", nestedList);

        var config = new Dictionary<string, object>();
        config.Add("hello", nestedData);
        config.Add("unity", "1");

        ElvaUtil.Instance.ShowElva(Player.Name, Player.Id.ToString(), ElvaUtil.Instance.ServerId, "1", config);
    }

    private void OnShowElvaOP1Button()
    {
        ElvaUtil.Instance.ShowElvaOP(Player.Name, Player.Id.ToString(), ElvaUtil.Instance.ServerId, "0");
    }

    private void OnShowElvaOP2Button()
    {
        var nestedData = new Dictionary<string, object>();

        var nestedList = new List<string>();
        nestedList.Add("czx11");
        nestedList.Add("czx22");
        nestedData.Add("sqq11", nestedList);

        var config = new Dictionary<string, object>();
        config.Add("hello", nestedData);
        config.Add("unity", "1");
        // This is the same config as the ShowElva2 button plus a "C#" entry. The call passes "1".
        config.Add("C#", "abc");

        ElvaUtil.Instance.ShowElvaOP(Player.Name, Player.Id.ToString(), ElvaUtil.Instance.ServerId, "1", config);
    }

    private void OnShowElvaOP3Button()
    {
        var nestedData = new Dictionary<string, object>();

        var nestedList = new List<string>();
        nestedList.Add("czx11");
        nestedList.Add("czx22");
        nestedData.Add("sqq11", nestedList);

        var config = new Dictionary<string, object>();
        config.Add("hello", nestedData);
        config.Add("unity", "1");
        config.Add("C#", "abc");

        // This uses the same config as the OP2 button but passes "0" and an extra argument of 2.
        ElvaUtil.Instance.ShowElvaOP(Player.Name, Player.Id.ToString(), ElvaUtil.Instance.ServerId, "0", config, 2);
    }
}
