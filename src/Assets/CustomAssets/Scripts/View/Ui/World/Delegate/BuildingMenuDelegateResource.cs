/*
 * Shows a resource point's remaining amount against its configured harvest total in the building
 * menu. Setup lays out button 0 and lets subclasses fill the other buttons through SetupResUI.
 * SetupResBar then reads the config, draws the bar and, for occupied points, starts a one-second
 * coroutine that redraws it. The remaining amount is the point's RemainNum minus what a collecting
 * march has already gathered.
 */
namespace Assets.CustomAssets.Scripts.View.Ui.World.Delegate
{
    using Assets.CustomAssets.Scripts.Foundation.Common;
    using Assets.CustomAssets.Scripts.Foundation.ModelView;
    using Assets.CustomAssets.Scripts.Foundation.UI;
    using Assets.CustomAssets.Scripts.Foundation.Utils;
    using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
    using Assets.CustomAssets.Scripts.Model.Tip;
    using System;
    using System.Collections;
    using UFramework;
    using UnityEngine;

    class BuildingMenuDelegateResource : BuildingMenuDelegate
    {
        /// <summary>
        /// Subclass constructors set this to true; only then does SetupResBar start the refresh
        /// coroutine.
        /// </summary>
        protected bool _isOccupy = false;
        /// <summary>
        /// Handle of the running refresh coroutine, kept so it can be stopped on a later setup and
        /// in OnDisable.
        /// </summary>
        private Coroutine _cor;
        /// <summary>
        /// Harvest total from the point's ResourceField config, used as the denominator of the bar
        /// ratio.
        /// </summary>
        protected float _maxHarvest;

        public BuildingMenuDelegateResource(BuildingMenu owner) : base(owner)
        {
        }

        //读条当前资源数量
        private void setupResText()
        {
            // A negative remainder, which occurs once collected output exceeds RemainNum, is
            // clamped to 0. For example, 300 left of 1000 shows "300/1000" and a slider value of
            // 0.3.
            int curRes = Math.Max(0, GetResourceRemainNum());
            VarDelegate.TxtResCur.text = curRes + "/" + _maxHarvest;
            VarDelegate.SliderRes.value = ((float)curRes / (float)_maxHarvest);
        }

        //读条
        private void SetupResBar()
        {
            var data = VarDelegate.ModelView.Wpoint;

            ResourceField resourceField = null;
            if (null != data.ResData)
            {
                resourceField = GdsManager.Instance.GetGds<Model.Gds.GdsResourceField>().GetItemById(data.ResData.CfgId);
            }
            // Without a config there is no total to show, so the bar and the coroutine are left as
            // they were.
            if (null == resourceField)
            {
                Debug.LogError("no data field found with id:" + (null != data.ResData ? data.ResData.CfgId.ToString() : "null"));
                return;
            }
            _maxHarvest = resourceField.Harvest;
            setupResText();

            // Any earlier coroutine is stopped first, so repeated Setup calls leave at most one
            // running.
            if (_cor != null)
            {
                Utility.UtilityStopCoroutine(_cor);
                _cor = null;
            }
            if (_isOccupy)
            {
                _cor = Utility.UtilityStartCoroutine(updateResCurValue());
            }
        }

        /// <summary>
        /// Example: RemainNum 5000, with a march collecting for a collect time of 120 at
        /// OutputSpeed 10, gives 5000 - 1200 = 3800. The result can be negative, and callers clamp
        /// or test it.
        /// </summary>
        private int GetResourceRemainNum()
        {
            int curRes = 0;
            if (null != VarDelegate.ModelView.Wpoint.ResData)
            {
                curRes = VarDelegate.ModelView.Wpoint.ResData.RemainNum;
            }
            //在生产中的部队
            if (VarDelegate.ModelView.MenuParam.marchInfo != null && VarDelegate.ModelView.MenuParam.marchInfo.MarchState == Com.Albetro.Cod.Protocol.MarchState.Collect)
            {
                var marchCollect = VarDelegate.ModelView.MenuParam.marchInfo.MarchCollect;
                if (marchCollect != null)
                {
                    int resGet = (int)(VarDelegate.ModelView.MenuParam.marchInfo.GetHasCollectTime() * marchCollect.OutputSpeed);
                    curRes -= resGet;
                }
            }
            return curRes;
        }

        /// <summary>
        /// Redraws the text and the bar once a second while the menu is enabled.
        /// </summary>
        IEnumerator updateResCurValue()
        {
            while (true)
            {
                yield return new WaitForSeconds(1.0f);
                if (GetResourceRemainNum() <= 0)
                {
                    Utility.UtilityStopCoroutine(_cor);
                    yield return null;
                }
                setupResText();
            }
        }

        public override void Setup()
        {
            base.Setup();
            VarDelegate.SetButtonImg(0, "icon_instruction");
            VarDelegate.SetButtonText(0, 50514);

            VarDelegate.ResContainer.gameObject.SetActive(true);
            // SetupResUI runs before SetupResBar, so the subclass's button layout is in place
            // before the coroutine can start.
            SetupResUI();
            SetupResBar();

        }

        public override void OnDisable()
        {
            base.OnDisable();
            // Stops the refresh so it stops writing to the menu's text and slider once the menu is
            // disabled.
            if (_cor != null)
                Utility.UtilityStopCoroutine(_cor);
        }

        /// <summary>
        /// The default layout gives button 1 an occupy button, which OnBtn1Click maps to the shared
        /// attack flow. Subclasses override this to use buttons 1 to 3.
        /// </summary>
        virtual protected void SetupResUI()
        {
            VarDelegate.SetButtonImg(1, "icon_occupy");
            VarDelegate.SetButtonText(1, 50502);
        }

        public override void OnBtn0Click()
        {
            //部落资源
            if (VarDelegate.ModelView.Wpoint.Type == Com.Albetro.Cod.Protocol.WorldPointType.PointtypeResourceCan ||
                VarDelegate.ModelView.Wpoint.Type == Com.Albetro.Cod.Protocol.WorldPointType.PointtypeResourceOil ||
                VarDelegate.ModelView.Wpoint.Type == Com.Albetro.Cod.Protocol.WorldPointType.PointtypeResourceSteel ||
                VarDelegate.ModelView.Wpoint.Type == Com.Albetro.Cod.Protocol.WorldPointType.PointtypeResourceTombarthite)
            {

                // The four listed resource types close the menu and show an info tip. Any other
                // point type shows an unavailable tip and leaves the menu open.
                VarDelegate.Close();
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_World_Resource_Info"));
            }
            else
            {
                Debug.Log("TODO:说明面板"); //普通点
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Unavailable"));
            }
        }

        public override void OnBtn1Click()
        {
            CommonAttack();
        }

        


    }
}
