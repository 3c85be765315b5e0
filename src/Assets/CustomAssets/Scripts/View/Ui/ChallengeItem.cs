/*
 * A list item for a level challenge, holding a name text and a toggle. Start is empty, so the
 * component adds no listeners and changes no UI on its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.View.Components;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    /// <summary>
    /// 关卡挑战Item
    /// </summary>
    public class ChallengeItem : MonoBehaviour
    {
        /// <summary>
        /// Both fields are assigned in the Inspector through SerializeField, not in code.
        /// </summary>
        [SerializeField]
        protected Text ChallengeName;
        [SerializeField]
        protected Toggle ItemToggle;


        private void Start()
        {
        }
    }
}
