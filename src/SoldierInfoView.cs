/*
 * Detail window for one arms type, with a control to dismiss units. Refresh fills the table data
 * from ModelView.CurrentArms and resets the slider to the range 0 to CurrentProtoData.Count, at 0.
 * The plus and minus buttons step the slider by one. Each slider change updates the "chosen/owned"
 * text and enables dismiss only above zero. Dismissing asks for confirmation, sends
 * ReqArmsDimissed with the slider value, and on reply passes the returned arms id to
 * ModelView.SetarmsId.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.ModelView.Ui;
using Assets.CustomAssets.Scripts.Model.Tip;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

public class SoldierInfoView : Window<SoldierInfoModelView>
{
    [SerializeField]
    protected Button BackBtn;
    [SerializeField]
    protected Slider Bar;
    [SerializeField]
    protected Button JiaBtn;
    [SerializeField]
    protected Button JianBtn;
    [SerializeField]
    protected Button DesMissBtn;
    [SerializeField]
    protected Text PercentTxt;
    [SerializeField]
    protected Text OwnTxt;
    [SerializeField]
    protected ParamList GroundAttackParam;
    [SerializeField]
    protected ParamList AirAttackParam;
    [SerializeField]
    protected ParamList DefenParam;
    [SerializeField]
    protected ParamList HPParam;
    [SerializeField]
    protected ParamList MoveSpeedParam;
    [SerializeField]
    protected ParamList AttackSpeedParam;
    [SerializeField]
    protected ParamList AttackDistanceParam;
    [SerializeField]
    protected Text HitParamTxt;
    [SerializeField]
    protected Text DodgeParamTxt;
    [SerializeField]
    protected Text CritRateParamTxt;
    [SerializeField]
    protected Text AntiCritRateParamTxt;
    [SerializeField]
    protected Text NameBigTxt;
    [SerializeField]
    protected Text NameTxt;
    [SerializeField]
    protected Text DetailTxt;
    [SerializeField]
    protected Image SoldierImg;
    [SerializeField]
    protected Text CostTxt;
    [SerializeField]
    protected Text LoadTxt;

    protected override void Refresh(object dataChangedInfos = null)
    {
        FillData();
    }

    private void Start()
    {
        BackBtn.onClick.AddListener(OnBackClick);
        JiaBtn.onClick.AddListener(OnJiaClick);
        JianBtn.onClick.AddListener(OnJianClick);
        DesMissBtn.onClick.AddListener(OnDesmisslick);
        // The button starts disabled; OnBarValueChange enables it only once the slider value is
        // above zero.
        DesMissBtn.interactable = false;
        Bar.onValueChanged.AddListener(OnBarValueChange);
    }

    private void OnBarValueChange(float arg0)
    {
        // For example, value 5 with 12 owned shows an orange "5" followed by "/12".
        PercentTxt.text = "<color=#fb7800>" + arg0 + "</color>/" + ModelView.CurrentProtoData.Count;
        DesMissBtn.interactable = arg0 > 0;
    }

    private void OnBackClick()
    {
        Close(WindowAni.CloseAniNone);
    }

    private void OnJianClick()
    {

        // Unity's Slider clamps value to minValue and maxValue, so pressing this at 0 changes
        // nothing. Any real change fires onValueChanged, which refreshes the text and the dismiss
        // button.
        Bar.value--;
    }

    private void OnJiaClick()
    {
        Bar.value++;
    }

    private void OnDesmisslick()
    {
        MessageBoxManager.Show(new MessageBoxInfo()
        {
            Contents = LangUtil.GetString("UI_Message_Text_Dismiss"),
            ConfirmText = LangUtil.GetString("UI_Common_Confirm"),
            ConfirnAction = DismissSure,
        });
    }

    private void DismissSure()
    {
        ReqArmsDimissed reqArmsDimissed = new ReqArmsDimissed();

        ArmyInfo armyInfo = new ArmyInfo();
        armyInfo.ArmsId = ModelView.CurrentArms.Id;
        // The cast truncates any fractional slider value toward zero.
        armyInfo.Count = (int)Bar.value;
        reqArmsDimissed.ArmsInfo = armyInfo;
        // The callback receives the raw reply bytes, which DesmissCallBack parses.
        NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqArmsDimissed, reqArmsDimissed,DesmissCallBack);
    }

    private void DesmissCallBack(byte[] data)
    {
        // When the parsed reply is non-null, the arms id it carries is handed to the model view.
        ResArmsDimissed resArmsDimissed = ResArmsDimissed.Parser.ParseFrom(data);
        if (resArmsDimissed != null)
        {
            ModelView.SetarmsId(resArmsDimissed.ArmsInfo.ArmsId);
        }
    }

    private void FillData()
    {
        FillGdsData();
        // The range is set before value, so assigning 0 falls inside the new range.
        Bar.maxValue = ModelView.CurrentProtoData.Count;
        Bar.minValue = 0;
        Bar.value = 0;
        // The text is written directly because setting value to 0 raises no onValueChanged when
        // the slider was already at 0.
        PercentTxt.text = "<color=#fb7800>" + 0 + "</color>/" + ModelView.CurrentProtoData.Count;
        OwnTxt.text = LangUtil.GetString("UI_Army_Text_Owned") + "<color=#fb7800>" + ModelView.CurrentProtoData.Count.ToString("n0") + "</color>";
    }

    private void FillGdsData()
    {
        NameTxt.text = LangUtil.GetString(ModelView.CurrentArms.Name);
        NameBigTxt.text = NameTxt.text;
        DetailTxt.text = LangUtil.GetString(ModelView.CurrentArms.Description);
        CostTxt.text = LangUtil.GetString("UI_Hero_Cost") + ModelView.CurrentArms.PopulationCost;
        LoadTxt.text = LangUtil.GetString("UI_Army_Text_Load") + ModelView.CurrentArms.Bear;
        SoldierImg.sprite = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Sprite>("Ui/Soldier/Sprites/" + ModelView.CurrentArms.Icon);
    }
}
