/*
 * Window for moving the player's city to the current map centre, paid for either with a move-city
 * item the player holds or with gold. Enabling it sets the world map's move-city flag, and
 * UpdateView picks the payment path. Start renders the city models into a RawImage through a
 * dedicated camera and render texture. Each confirm button opens a message box whose confirm
 * callback sends a ReqMoveCity request; on success the window closes and posts the map centre to
 * WorldMapModelView.OnMoveCityPoint. Disabling clears the flag, frees the render texture and
 * destroys the city models.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.ModelView.World;
using Assets.CustomAssets.Scripts.View;
using Com.Albetro.Cod.Protocol;
using CustomAssets.Scripts.ModelView.Ui.MoveCityModelView;
using CustomAssets.Scripts.View.World;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.MoveCityView
{
    public class MoveCityView : Window<MoveCityModelView>
    {
        [SerializeField] protected Button CancelBtn;
        [SerializeField] protected Text CancelBtnText;
        [SerializeField] protected Button ConfirmBtnItem;
        [SerializeField] protected Text ConfirmBtnItemText;
        [SerializeField] protected Button ConfirmBtnRes;
        [SerializeField] protected Text ValueText;
        [SerializeField] protected Text ResBtnText;
        [SerializeField] protected Image ItemImage;
        [SerializeField] protected Image ResmImage;
        /// <summary>
        /// Serialized, but Awake replaces it with MoveCityCost from the settings row with id 1.
        /// </summary>
        [SerializeField] protected int CostGoldVlaue;
        [SerializeField] protected Text TitleText;
        [SerializeField] protected RawImage CityRawImage;
        [SerializeField] protected Camera CityCamera;
        [SerializeField] protected GameObject UserCity;
        /// <summary>
        /// Created once in InitCityDisplayCamera and released in OnDisable; null means no texture
        /// exists.
        /// </summary>
        RenderTexture _cityRenderTexture;
        /// <summary>
        /// The move-city item from player data, or null when the player holds none, in which case
        /// the window switches to gold payment.
        /// </summary>
        private ProtoItem _item;


        void Awake()
        {
            int costgoldvlaue = GdsManager.Instance.GetGds<GdsSetting>().GetItemById(1).MoveCityCost;

            CostGoldVlaue = costgoldvlaue;
        }
        protected void OnEnable()
        {
            // Through this event, other code can enable or disable the confirm buttons while the
            // window is open. The handler is removed in OnDisable.
            SelectedTileFxModel.MoveButtonIsEnableAction += SetMoveButtonEnable;
            NoObjSingleton<WorldMapData>.Instance.IsMoveCity = true;
            UpdateView();
        }

        protected void OnDisable()
        {
            SelectedTileFxModel.MoveButtonIsEnableAction -= SetMoveButtonEnable;
            NoObjSingleton<WorldMapData>.Instance.IsMoveCity = false;
            // Releasing here pairs with the creation in InitCityDisplayCamera, so the texture's
            // GPU memory does not outlive the enabled window.
            ReleaseCityRenderTexture();
            UserCity.SetActive(false);
            // Destroys every model in CityParam.UserCityList; the dictionary entries themselves
            // are not removed.
            if (ModelView.CityParam != null)
            {
                foreach (KeyValuePair<int, GameObject> item in ModelView.CityParam.UserCityList)
                {
                    Destroy(item.Value);
                }
            }
        }
        protected void Start()
        {
            CancelBtn.onClick.AddListener(OnBackClick);
            ConfirmBtnItem.onClick.AddListener(OnBtnItemClick);
            ConfirmBtnRes.onClick.AddListener(OnBtnResClick);
            TitleText.text = LangUtil.GetString("UI_World_Button_Transport_City");
            CancelBtnText.text = LangUtil.GetString("UI_Button_Cancel");
            ConfirmBtnItemText.text = LangUtil.GetString("UI_Button_Sure");
            ResBtnText.text = LangUtil.GetString("UI_Button_Sure");
            ResmImage.sprite = CODUtil.GetResIconSpriteSmallByType(ResourceType.Gold);

            // Start runs after the first OnEnable, so the camera and render texture exist before
            // the models are moved under UserCity.
            InitCityDisplayCamera();
            if (ModelView.CityParam != null)
            {
                CODUtil.ClearAllChild(UserCity);
                Dictionary<int, GameObject> tempDic = ModelView.CityParam.UserCityList;
                foreach (KeyValuePair<int, GameObject> item in tempDic)
                {
                    // Unity's boolean check skips null entries and destroyed entries.
                    if (item.Value)
                    {
                        item.Value.transform.parent = UserCity.transform;
                        // Applies the layer change to the whole UserCity tree, including the model
                        // just reparented, on every pass of the loop.
                        CODUtil.SetObjLayer(UserCity, "UI3DModel", true);
                        // Every model first gets this shared offset, a scale of 100 and this
                        // rotation; the switch below then moves keys 1 to 6 to other positions.
                        item.Value.transform.localPosition = new Vector3(72, -49, 24);
                        item.Value.transform.localScale = new Vector3(100, 100, 100);
                        item.Value.transform.localRotation = Quaternion.Euler(1.237f, -46, 2);
                        item.Value.gameObject.SetActive(true);
                        // Key 0 and any key outside 1 to 6 keep (72, -49, 24). Keys 1 to 6 sit at
                        // y 0 in a ring around the origin: key 3 at x -70, key 6 at x 70, and the
                        // other four at x ±36, z ±60.
                        switch (item.Key)
                        {
                            case 0:
                                break;
                            case 1:
                                item.Value.transform.localPosition = new Vector3(36, 0, 60);
                                break;
                            case 2:
                                item.Value.transform.localPosition = new Vector3(-36, 0, -60);
                                break;
                            case 3:
                                item.Value.transform.localPosition = new Vector3(-70, 0, 0);
                                break;
                            case 4:
                                item.Value.transform.localPosition = new Vector3(-36, 0, 60);
                                break;
                            case 5:
                                item.Value.transform.localPosition = new Vector3(36, 0, -60);
                                break;
                            case 6:
                                item.Value.transform.localPosition = new Vector3(70, 0, 0);
                                break;
                        }
                    }
                }
            }
        }

        private void InitCityDisplayCamera()
        {
            if (_cityRenderTexture == null)
            {
                // A 600 by 600 texture with a 24-bit depth buffer; SetNativeSize then sizes the
                // RawImage to 600 by 600 pixels.
                _cityRenderTexture = new RenderTexture(600, 600, 24);
                CityCamera.targetTexture = _cityRenderTexture;
                CityRawImage.texture = _cityRenderTexture;
                CityRawImage.SetNativeSize();
                CityCamera.enabled = true;
            }
        }

        private void ReleaseCityRenderTexture()
        {
            if (_cityRenderTexture != null)
            {
                // Release frees the GPU copy and Destroy frees the object. Setting the field to
                // null lets InitCityDisplayCamera create a fresh texture later.
                _cityRenderTexture.Release();
                Destroy(_cityRenderTexture);
                _cityRenderTexture = null;
            }
        }

        private void UpdateView()
        {
            // When the player holds an item, the item payment takes priority over gold.
            _item = PlayerModel.PlayerData.GetMoveCityProtoItem();
            if (_item == null)
            {
                ConfirmBtnItem.gameObject.SetActive(false);
                ConfirmBtnRes.gameObject.SetActive(true);
                ValueText.text = CostGoldVlaue.ToString();
                long totalValue = PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Gold);
                // The check is strictly less than: with a cost of 500, a balance of exactly 500
                // gold leaves the button disabled.
                SetMoveButtonEnable(CostGoldVlaue < totalValue);
            }
            else
            {
                // _item.ItemId is the table id used to find the icon, while OnBtnItemCall sends
                // _item.Id instead.
                Item item = GdsManager.Instance.GetGds<GdsItem>().GetItemById(_item.ItemId);
                ItemImage.sprite = CODUtil.GetItemSpriteByName(item.Icon);
                ConfirmBtnItem.gameObject.SetActive(true);
                ConfirmBtnRes.gameObject.SetActive(false);
                // The item button is usable only while at least one item is held.
                SetMoveButtonEnable(_item.Count > 0);
            }
        }

        private void SetMoveButtonEnable(bool isEnable)
        {
            // Disabling the Button component blocks clicks on both buttons; only the visible
            // button is also greyed.
            ConfirmBtnRes.enabled = isEnable;
            ConfirmBtnItem.enabled = isEnable;
            if (ConfirmBtnItem.gameObject.activeSelf)
            {
                UiEffectTool.SetImageGray(ConfirmBtnItem.GetComponent<Image>(), !isEnable);
            }
            if (ConfirmBtnRes.gameObject.activeSelf)
            {
                UiEffectTool.SetImageGray(ConfirmBtnRes.GetComponent<Image>(), !isEnable);
            }
        }

        private void OnBtnResClick()
        {
            // A non-null CancelAction is what makes MessageBoxView show its cancel button.
            // cancelFun does nothing, so cancelling only closes the box.
            MessageBoxManager.Show(new MessageBoxInfo
            {
                Contents = LangUtil.GetString("IDS_Error_Transport_Confirm"),
                ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                ConfirnAction = OnBtnResCall,
                CancelText = LangUtil.GetString("UI_Button_Cancel"),
                CancelAction = cancelFun
            });
        }

        private void OnBtnItemClick()
        {
            // Same box as the gold path, except that confirming runs OnBtnItemCall.
            MessageBoxManager.Show(new MessageBoxInfo
            {
                Contents = LangUtil.GetString("IDS_Error_Transport_Confirm"),
                ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
                ConfirnAction = OnBtnItemCall,
                CancelText = LangUtil.GetString("UI_Button_Cancel"),
                CancelAction = cancelFun
            });
        }

        private void cancelFun()
        {

        }

        private void OnBtnResCall()
        {
            // The balance is read again at confirm time, since it may differ from the value
            // UpdateView used to enable the button.
            long totalValue = PlayerModel.PlayerData.GetAllResourceByResourceType(ResourceType.Gold);

            if (CostGoldVlaue < totalValue)
            {
                ReqMoveCity reqMoveCity = new ReqMoveCity();
                // The gold path sends CostType 2 with the gold cost; the item path sends CostType
                // 1 with the item's Id.
                reqMoveCity.CostType = 2;
                reqMoveCity.CostValue = CostGoldVlaue;
                // The destination is the X and Z of WorldMapData.MapCenterPoint, the same point
                // that MoveCity later posts.
                reqMoveCity.Position = new TileCoordinate();
                reqMoveCity.Position.X = NoObjSingleton<WorldMapData>.Instance.MapCenterPoint.X;
                reqMoveCity.Position.Z = NoObjSingleton<WorldMapData>.Instance.MapCenterPoint.Z;
                NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqMoveCity, reqMoveCity, OnCallSuccess2, OnCallError);
            }
            else
            {
                // Shows the same message as a ResourceNotEnough reply from the server.
                MessageBoxManager.ShowFloatTip(LangUtil.GetString("NetMsgErrorCode_12"));
            }

        }

        private void OnBtnItemCall()
        {
            // Nothing is sent when no item is held.
            if (_item != null)
            {
                ReqMoveCity reqMoveCity = new ReqMoveCity();
                reqMoveCity.CostType = 1;
                reqMoveCity.CostValue = _item.Id;
                reqMoveCity.Position = new TileCoordinate();
                reqMoveCity.Position.X = NoObjSingleton<WorldMapData>.Instance.MapCenterPoint.X;
                reqMoveCity.Position.Z = NoObjSingleton<WorldMapData>.Instance.MapCenterPoint.Z;
                NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqMoveCity, reqMoveCity, OnCallSuccess1, OnCallError);
            }
        }
        /// <summary>
        /// Both success handlers close the window and then post the move; neither reads the reply
        /// data.
        /// </summary>
        private void OnCallSuccess1(byte[] data)
        {
            OnBackClick();
            MoveCity();
        }

        private void OnCallSuccess2(byte[] data)
        {
            OnBackClick();
            MoveCity();
        }

        private void OnCallError(int errorCode)
        {
            // The window closes on any error. Only these three result codes show a tip, so any
            // other code closes the window without a message.
            OnBackClick();
            switch ((CmdWrapper.Types.ResultCode)errorCode)
            {
                case CmdWrapper.Types.ResultCode.ErrCitiesCannotBePlacedHere:
                    MessageBoxManager.ShowFloatTip(LangUtil.GetString("IDS_Error_Transport_No_Place"));
                    break;
                case CmdWrapper.Types.ResultCode.ResourceNotEnough:
                    MessageBoxManager.ShowFloatTip(LangUtil.GetString("NetMsgErrorCode_12"));
                    break;
                case CmdWrapper.Types.ResultCode.ItemNotEnough:
                    MessageBoxManager.ShowFloatTip(LangUtil.GetString("NetMsgErrorCode_16"));
                    break;
            }
        }

        private void MoveCity()
        {
            // Posts the map centre as it reads at this point, after the window has been closed.
            WorldMapModelView.OnMoveCityPoint.SafePostEvent(NoObjSingleton<WorldMapData>.Instance.MapCenterPoint);
            
        }
        
        private void OnBackClick()
        {
            Close(WindowAni.CloseAniNone);
        }
        
        /// <summary>
        /// Left empty: what the window shows is set in OnEnable and Start instead.
        /// </summary>
        protected override void Refresh(object dataChangedInfos = null)
        {
           
        }
    
    }
}
