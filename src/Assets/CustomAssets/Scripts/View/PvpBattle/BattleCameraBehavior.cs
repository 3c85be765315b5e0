/*
 * Connects the camera's TouchInputController click event to this component while it is enabled.
 * The subscription in OnEnable is paired with its removal in OnDisable, so a disabled camera
 * leaves no handler attached.
 */
using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using BattleLogic;
using BitBenderGames;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.PvpBattle
{
    public class BattleCameraBehavior : MonoBehaviour {

        private Camera _cam;

        private TouchInputController _touchInputController;

        public static Action<Vector3> OnClickPosWorld;

        /// <summary>
        /// Awake runs before OnEnable, so _touchInputController is already cached when OnEnable
        /// subscribes to it.
        /// </summary>
        void Awake()
        {
            _cam = GetComponent<Camera>();
            _touchInputController = GetComponent<TouchInputController>();
        }

        void OnEnable()
        {
            _touchInputController.OnInputClick += OnClick;
        }

        private void OnDisable()
        {
            _touchInputController.OnInputClick -= OnClick;
        }

        void Start ()
        {
           
        }
	
        void Update () {
		
        }


        private void OnClick(Vector3 clickPosition, bool isDoubleClick, bool isLongTap)
        {
        }
    }
}
