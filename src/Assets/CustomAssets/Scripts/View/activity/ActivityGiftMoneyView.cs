/*
 * Window for a gift-money activity that moves through four states: before start, sign-in, voting
 * and result display. It shows one panel per state. Refresh takes the activity from the model view
 * and passes it to EventChangeState, which redraws texts and buttons and restarts a half-second
 * tick coroutine. The tick works out the remaining milliseconds from server time, and when the
 * pre-start countdown reaches zero it switches the local state to sign-in and redraws. Button and
 * input events go straight to the model view, and sign-in and vote records are also read from
 * PlayerPrefs.
 */
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.ModelView;
using Assets.CustomAssets.Scripts.Model.Gds;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Text;
using Com.Albetro.Cod.Protocol;
using UFramework;
using Assets.CustomAssets.Scripts.ModelView.Ui.Activity;
using Google.Protobuf.Collections;

namespace Assets.CustomAssets.Scripts.View.activity
{
  public class ActivityGiftMoneyView : Window<ActivityGiftMoneyModelView>
  {
    [SerializeField]
    protected Button BackBtn;

    [SerializeField]
    protected Button BtnClear;

    [SerializeField]
    protected Button BtnSure;

    [SerializeField]
    protected Button BtnModify;

    [SerializeField]
    protected InputField IptCodeName;

    [SerializeField]
    protected InputField IptTime;

    [SerializeField]
    protected InputField IptTimeSpan;

    [SerializeField]
    protected Text TxtTittle;

    [SerializeField]
    protected Text TxtDesc;

    [SerializeField]
    protected Text TxtTimer;

    [SerializeField]
    protected Text TxtTips;

    [SerializeField]
    protected Text InputTxtTips;

    [SerializeField]
    protected Transform ObjRegist;

    [SerializeField]
    protected Transform ObjChose;

    [SerializeField]
    protected Transform ObjShowResult;

    [SerializeField]
    protected Transform ObjManager;

    protected GiftMoneyActivity GiftMoneyActivity;

    /// <summary>
    /// Milliseconds left in the current phase, recomputed on every tick.
    /// </summary>
    private long _numTimeLeft;

    void Start()
    {
      if(BtnClear !=null)
      {
        BtnClear.onClick.AddListener(ModelView.OnClickBtnClear);
        // Added after the model view's handler, so it empties the code input after that handler
        // has run.
        BtnClear.onClick.AddListener(()=>{IptCodeName.text = string.Empty;});
      }

      if(BtnSure !=null)
      {
        BtnSure.onClick.AddListener(ModelView.OnClickBtnSure);
      }

      if(IptCodeName !=null)
      {
        IptCodeName.onEndEdit.AddListener(ModelView.OnEndEditCodeName);
        IptCodeName.onValueChanged.AddListener(ModelView.OnIptCodeNameChanged);
      }

      if (BackBtn != null)
      {
        BackBtn.onClick.AddListener(OnBackClick);
      }

      if(BtnModify != null)
      {
        BtnModify.onClick.AddListener(ModelView.OnClickModifyTime);
      }

      if(IptTime != null)
      {
        IptTime.onEndEdit.AddListener(ModelView.OnEndEditTime);
        IptTime.onValueChanged.AddListener(ModelView.OnIptTimeChanged);
      }
    }

    private void OnBackClick()
    {
      Close(WindowAni.CloseAniNone);
    }

    /// <summary>
    /// If GetActivityData returns null, EventChangeState returns early and the panels keep their
    /// previous content.
    /// </summary>
    protected override void Refresh(object dataChangedInfos = null)
    {
      GiftMoneyActivity = ModelView.GetActivityData();
      EventChangeState(GiftMoneyActivity);
    }

    protected void EventChangeState(GiftMoneyActivity activity)
    {
      if(activity == null)
        return;

      GiftMoneyActivity = activity;
      UpdatePageInfo();
      // Keeps a single tick loop alive; without this, each Refresh would add another. When it is
      // called from the tick itself at the end of the pre-start countdown, a fresh loop takes
      // over.
      StopAllCoroutines();
      StartCoroutine(ActivityTick());
    }

    void UpdatePageInfo()
    {
      // The server's numeric state is cast directly to the enum, so the enum values must match the
      // server's numbering.
      var state = (ActivityGiftMoneyModelView.EmGiftMoneyState)(int)(GiftMoneyActivity.State);
      if(ObjRegist != null)
      {
        ObjRegist.gameObject.SetActive(state == ActivityGiftMoneyModelView.EmGiftMoneyState.Regist);
      }

      if(ObjChose != null)
      {
        ObjChose.gameObject.SetActive(state == ActivityGiftMoneyModelView.EmGiftMoneyState.Chosing);
      }

      if(ObjShowResult != null)
      {
        ObjShowResult.gameObject.SetActive(state == ActivityGiftMoneyModelView.EmGiftMoneyState.ShowResult);
      }

      if(ObjManager != null)
      {
        ObjManager.gameObject.SetActive(ModelView.IsManager);
      }

      var signData = PlayerPrefs.GetInt(ModelView.GetSaveSignKey(), -1);
      var voteData = PlayerPrefs.GetString(ModelView.GetSaveVoteKey());
      // A stored sign value above zero counts as signed even when the model view reports no sign.
      // The default of -1 means nothing is stored.
      bool isSigned = ModelView.IsHasSign() || signData > 0;
      bool isVoted = !string.IsNullOrEmpty(voteData);
      // Default button visibility: on during sign-in, and during voting only for signed players.
      // The Regist and Chosing cases below override it.
      var canAction = state == ActivityGiftMoneyModelView.EmGiftMoneyState.Regist || (state==ActivityGiftMoneyModelView.EmGiftMoneyState.Chosing && isSigned);
      ChangeBtnState(canAction);
      switch (state)
      {
        case ActivityGiftMoneyModelView.EmGiftMoneyState.Before:
          // StartTime is in milliseconds and is divided by 1000 before formatting.
          ChangeTextContent("活动开启倒计时",string.Format("签到开始时间：{0}",CommonUtils.TimeFormat_M_D_H_M((long)(GiftMoneyActivity.StartTime/1000)))
                                            ,"活动暂未开启，请稍后再来！");
          break;
        case ActivityGiftMoneyModelView.EmGiftMoneyState.Regist:
          // Overrides the earlier state, so once the player has signed, the sign-in controls hide.
          ChangeBtnState(!isSigned);
          StringBuilder descInfo = new StringBuilder();
          string sTitle = "签到";
          if(isSigned)
          {
            sTitle = "投票开始倒计时";
          }
          descInfo.AppendLine(ModelView.GetMemebers(false));
          // The stored sign value is cast to uint and used as the id whose name appears in the
          // tip.
          ChangeTextContent(sTitle,descInfo.ToString(),isSigned?"已签到["+ModelView.GetReginNameById((uint)signData)+"],投票开始后可进行投票！":"请输入本人电话号码进行签到！");
          if(InputTxtTips!=null)
          {
            InputTxtTips.text = "请输入本人电话进行签到";
          }
          break;
        case ActivityGiftMoneyModelView.EmGiftMoneyState.Chosing:
          if(isSigned)
          {
            // Signed players keep the controls until a vote string has been saved.
            ChangeBtnState(!isVoted);
            ChangeTextContent("选择您心中得他们",ModelView.GetMemebers(true),isVoted?"已投票:"+voteData:"请选出五个已签到人员(空格分割,不区分大小写)！");
          }
          else
          {
            ChangeTextContent("选择您心中得他们",ModelView.GetMemebers(true),"未签到，不能进行投票");
          }
          if(InputTxtTips!=null)
          {
            InputTxtTips.text = "请输入五个人的代号！";
          }
          break;
        case ActivityGiftMoneyModelView.EmGiftMoneyState.ShowResult:
          var result = ModelView.GetResult();
          StringBuilder sbInfo = new StringBuilder();
          sbInfo.AppendLine("数据统计:");
          sbInfo.AppendLine(ModelView.GetSelfDetail());
          sbInfo.AppendLine(string.Format("可获得红包:{0}个",ModelView.NumCanGet));
          sbInfo.AppendLine(string.Format("需发送红包:{0}个",ModelView.NumShouldSend));
          ChangeTextContent("结果公示",result,sbInfo.ToString());
          break;
      }
    }

    /// <summary>
    /// Shows or hides the confirm and clear buttons together with the code input, and always
    /// empties the input. Every redraw therefore discards partly typed text.
    /// </summary>
    private void ChangeBtnState(bool showBtns)
    {
      if(BtnSure !=null)
      {
        BtnSure.gameObject.SetActive(showBtns);
      }

      if(BtnClear !=null)
      {
        BtnClear.gameObject.SetActive(showBtns);
      }

      if(IptCodeName != null)
      {
        IptCodeName.gameObject.SetActive(showBtns);
        IptCodeName.text = string.Empty;
      }
    }

    IEnumerator ActivityTick()
    {
      while (true)
      {
        var tempState = (ActivityGiftMoneyModelView.EmGiftMoneyState)(int)(GiftMoneyActivity.State);
        switch (tempState)
        {
          case ActivityGiftMoneyModelView.EmGiftMoneyState.Before:
            // StartTime and server time are compared directly, so both are in milliseconds.
            _numTimeLeft = (long)GiftMoneyActivity.StartTime - Utility.GetServerTime();
            ChangeTimer(_numTimeLeft);
            if(_numTimeLeft <= 0 )
            {
              // Only the local copy's state is changed here. The redraw then shows the sign-in
              // panel without waiting for the server.
              GiftMoneyActivity.State = (int)ActivityGiftMoneyModelView.EmGiftMoneyState.Regist;
              EventChangeState(GiftMoneyActivity);
            }
            break;
          case ActivityGiftMoneyModelView.EmGiftMoneyState.Regist:
            // ContinueTimes holds minutes. With ContinueTimes[0] = 30, sign-in ends 1,800,000 ms
            // after StartTime; at StartTime + 600,000 ms this leaves 1,200,000 ms.
            _numTimeLeft = (long)GiftMoneyActivity.Static.ContinueTimes[0] * 60000 + (long)GiftMoneyActivity.StartTime - Utility.GetServerTime();
            ChangeTimer(_numTimeLeft);
            // Reaching zero changes no state here; the timer just blanks until a new state
            // arrives.
            break;
          case ActivityGiftMoneyModelView.EmGiftMoneyState.Chosing:
            // Also measured from StartTime, so ContinueTimes[1] is the total minutes from start to
            // the close of voting, not the voting length alone.
            _numTimeLeft = (long)GiftMoneyActivity.Static.ContinueTimes[1] * 60000 + (long)GiftMoneyActivity.StartTime - Utility.GetServerTime();
            ChangeTimer(_numTimeLeft);
            break;
          case ActivityGiftMoneyModelView.EmGiftMoneyState.ShowResult:
            ChangeTimer(-1);
            // The result state ends the loop after clearing the timer text.
            yield break;
        }
        yield return new WaitForSeconds(0.5f);
      }
    }

    private void ChangeTextContent(string tittle,string desc, string tips)
    {
      if(TxtTittle != null)
      {
        TxtTittle.text = tittle;
      }

      if(TxtDesc != null)
      {
        TxtDesc.text = desc;
      }
      
      if(TxtTips != null)
      {
        TxtTips.text = tips;
      }
    }

    /// <summary>
    /// Takes milliseconds. Zero or below blanks the text; otherwise the value is truncated to whole
    /// seconds before formatting, so 90,500 ms becomes 90.
    /// </summary>
    private void ChangeTimer(long leftTimer)
    {
      if(leftTimer <=0)
      {
        if(TxtTimer != null)
        {
          TxtTimer.text = string.Empty;
        }
        return;
      }

      if(TxtTimer != null)
      {
        leftTimer = leftTimer / 1000;
        TxtTimer.text = CommonUtils.ConvertTimeToHHmmss(leftTimer);
      }
    }
  }
}
