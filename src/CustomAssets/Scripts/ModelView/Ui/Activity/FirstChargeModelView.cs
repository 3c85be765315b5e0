/*
 * Declares no members of its own, so all of its behaviour comes from the WindowModelViewBase it
 * derives from.
 */
using UnityEngine;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Google.Protobuf;
using Com.Albetro.Cod.Protocol;
using Assets.CustomAssets.Scripts.Model.Tip;
using static Assets.CustomAssets.Scripts.Model.Player.PlayerModel;

namespace CustomAssets.Scripts.ModelView.Ui.Activity
{
    public class FirstChargeModelview : WindowModelViewBase
    {

    }
}
