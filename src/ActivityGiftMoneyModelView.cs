/*
 * Window model view for the gift-money activity. Awake subscribes to the activity-change and
 * cache-change events, then requests the activity from the server, and every GiftMoney update ends
 * in SafePostDataChangeEvent. The text typed into the input is upper-cased and sent by
 * OnClickBtnSure: as a sign-in in state 1, or as a vote after a confirmation box in state 2. The
 * responses save the signed member id and the vote string in PlayerPrefs under keys that end in
 * the activity's StartTime. GetResult and GetSelfDetail build rich-text summaries from the cached
 * member list and those saved values; GetResult also fills NumCanGet, NumShouldSend and
 * NumGrandTotal. OnDestroy removes the two handlers that Awake added.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Foundation.Network.Socket;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.ClientSync.PlayerDatas;
using Assets.CustomAssets.Scripts.Model.NetManager;
using Assets.CustomAssets.Scripts.Model.Player;
using Assets.CustomAssets.Scripts.Model.Tip;
using Com.Albetro.Cod.Protocol;
using Google.Protobuf;
using Google.Protobuf.Collections;
using UnityEngine;

public class ActivityGiftMoneyModelView : WindowModelViewBase
{
    public enum EmGiftReason
    {
        UnRegist = 0, //未签到的
        ChoseFail = 1, //选票错误
        HeroMan = 2, //第一名
        ManagerGifts = 3//管理员福利
    }

    /// <summary>
    /// Indexed by the keys of each member's Reason map in GetGiftMoneySendMember, so the order must
    /// follow EmGiftReason values 0 to 3.
    /// </summary>
    private string[] Reason = new string[] { "未签到", "投票错误", "选票第一", "管理员福利" };

    /// <summary>
    /// Indexed directly by a response's ErrorCode; the handlers only read it for codes above 0, so
    /// entry 0 is not shown by them.
    /// </summary>
    private string[] ErrorCode = new string[]
    {
        "未知", "不存在活动", "简称错误", "设备ID错误", "活动状态错误", "签到状态错误", "投票状态错误", "投票检查错误", "重复签到", "不是管理员",
        "时间设置错误", "投票超过最大数量", "投票重复选择", "投票的人不存在", "选择了未签到的人", "投票人数不足"
    };

    public enum EmGifyMoneyBindState
    {
        UnBind = 0, //未签到
        Bind = 1 //已经签到
    }

    public enum EmGiftMoneyState
    {
        Before = 0, //活动未开始
        Regist = 1, //签到阶段
        Chosing = 2, //弃票阶段
        ShowResult = 3, //结果展示 发钱阶段 
        ShowBtns = 3//活动按钮现实
    }

    private string _strCodeName;

    /// <summary>
    /// Holds every space-separated abbreviation from the saved vote, legal or not, as filled by
    /// CheckIsHasUnLegalMember for GetSelfDetail.
    /// </summary>
    private List<string> _lstHasChosedCommit;
    private EmGiftMoneyState _emGiftMoneyState;
    /// <summary>
    /// Static, so it is shared by all instances; UpdateBindByMemberId sets it and
    /// GetGiftMoneySendMember overwrites it from the saved sign key.
    /// </summary>
    protected static uint IdSelfMemberId;
    [HideInInspector]
    public bool IsManager;
    /// <summary>
    /// Total of all members' Reason counts, computed by GetGiftMoneySendMember.
    /// </summary>
    [HideInInspector]
    public int NumCanGet;
    /// <summary>
    /// Own member's Reason total, plus 1 when IsHasSign is false; computed by
    /// GetGiftMoneySendMember.
    /// </summary>
    [HideInInspector]
    public int NumShouldSend;
    /// <summary>
    /// NumCanGet minus NumShouldSend.
    /// </summary>
    [HideInInspector]
    public int NumGrandTotal;
    /// <summary>
    /// Raw text from the time input, parsed only when OnClickModifyTime runs.
    /// </summary>
    protected string StrNewTime;
    protected string StrNewTimeSpan;


    /// <summary>
    /// The handlers are subscribed before the request is made, so updates that come back from it
    /// reach EventChangeState; InitData runs first so the vote list exists before any callback.
    /// </summary>
    public void Awake()
    {
      EventHelper.OnHandleChangeActivity += EventChangeState;
      EventHelper.OnChangeActivityCache += OnChangeCache;
      InitData();
      ReqActivityData();
    }

    /// <summary>
    /// For a GiftMoney cache change, writes -1 to the sign key and an empty vote, so IsHasSign and
    /// IsHasVote report false until the player signs or votes again; the keys use the StartTime of
    /// the activity now in the cache.
    /// </summary>
    private void OnChangeCache(int cmd)
    {
        EmActivityType nType = PlayerModel.PlayerData.GetActivityType(cmd);
        if (nType == EmActivityType.GiftMoney)
        {
          
            PlayerPrefs.SetInt(GetSaveSignKey(), -1);
            PlayerPrefs.SetString(GetSaveVoteKey(), string.Empty);
        }
    }

    /// <summary>
    /// Other activity types are ignored; a GiftMoney change only triggers a refresh, and the
    /// activity argument is not read here.
    /// </summary>
    private void EventChangeState(int cmd, IMessage activity)
    {
        EmActivityType nType = PlayerModel.PlayerData.GetActivityType(cmd);
        if (nType == EmActivityType.GiftMoney)
        {
            SafePostDataChangeEvent();
        }
    }

    public void OnDestroy()
    {
        EventHelper.OnHandleChangeActivity -= EventChangeState;
        EventHelper.OnChangeActivityCache -= OnChangeCache;
    }


    public void InitData()
    {
        if (_lstHasChosedCommit == null)
        {
            _lstHasChosedCommit = new List<string>();
        }
    }

    public GiftMoneyActivity GetActivityData()
    {
        return PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney);
    }

    /// <summary>
    /// The first callback only posts a refresh. The second parses the raw response bytes and stores
    /// the activity with SetGiftMoneyActivity before posting; when the response holds no activity,
    /// neither step runs.
    /// </summary>
    public void ReqActivityData()
    {
        PlayerNetManager.GetActivityInfo<ReqGiftMoneyActivity, ResGiftMoneyActivity>(CmdWrapper.Types.CmdType.ReqGiftMoneyActivity,
            EmActivityType.GiftMoney, new ReqGiftMoneyActivity(),
            (cmd, activity) =>
            {
                SafePostDataChangeEvent();
            }, (cmd, byteData) =>
            {

                ResGiftMoneyActivity temp = ResGiftMoneyActivity.Parser.ParseFrom(byteData);
                GiftMoneyActivity activity = temp.Activities;
                if (activity != null)
                {
                    PlayerModel.PlayerData.SetGiftMoneyActivity(activity);
                    SafePostDataChangeEvent();
                }
            });
    }


    public void OnIptCodeNameChanged(string arg0)
    {
        // Upper-cased on each change, so "ab cd" is stored, sent and saved as "AB CD".
        _strCodeName = arg0.ToUpper();
    }

    public void OnEndEditCodeName(string arg0)
    {
        _strCodeName = arg0.ToUpper();
    }

    /// <summary>
    /// The getter reads State from the cached activity on every call, so a cached GiftMoney
    /// activity must exist; values 0 to 3 map to the enum members.
    /// </summary>
    public EmGiftMoneyState EmGiftMoneyState1
    {
        get
        {
            return (EmGiftMoneyState) PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney).State;
        }
        set
        {
            _emGiftMoneyState = value;
        }
    }


    /// <summary>
    /// State 1 sends the sign-in at once. State 2 asks for confirmation, and only the confirm
    /// callback sends the vote. Any other state does nothing after the empty-input check.
    /// </summary>
    public void OnClickBtnSure()
    {
        if (string.IsNullOrEmpty(_strCodeName))
        {
            MessageBoxUtils.ShowMessageBox("请输入至少一个人的简称！");
            return;
        }

        uint nCurrState = PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney).State;
        if (nCurrState == 1)
        {
           
            CheckIsCanCommit(_strCodeName);
           
            // The whole upper-cased input goes out as Phone; OnResponseRegist handles the reply.
            NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqGmactivitySign, new ReqGMActivitySign()
            {
                Aid = PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney).Static.Aid,
                Phone = _strCodeName
            }, OnResponseRegist, null);
            
        }
        else if (nCurrState == 2)
        {
            
            MessageBoxUtils.ShowMessageBox("请确认要投人员：" + _strCodeName, () =>
                {
                    CheckIsCanCommit(_strCodeName);
                    // The vote is the whole input string, which may hold several abbreviations
                    // separated by spaces, as GetSelfDetail later splits it.
                    NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqGmactivityVote, new ReqGMActivityVote()
                    {
                        Aid = PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney).Static.Aid,
                        Vote = _strCodeName
                    }, OnResponseVote, null);
                }
                , () => { });
        }
    }

    /// <summary>
    /// On success, saves the member id under the sign key, marks that member signed in the local
    /// cache, and refreshes; on error, shows the message and changes nothing.
    /// </summary>
    private void OnResponseRegist(byte[] obj)
    {
        ResGMActivitySign res = ResGMActivitySign.Parser.ParseFrom(obj);
        if (res.ErrorCode > 0)
        {
            MessageBoxUtils.ShowMessageBox("签到错误:" + ErrorCode[res.ErrorCode]);
            return;
        }
        // Stored as an int because PlayerPrefs keeps ints; IsHasSign and GetSelfDetail cast it
        // back to uint.
        PlayerPrefs.SetInt(GetSaveSignKey(), (int) res.MemberId);

        UpdateBindByMemberId(res.MemberId);
        SafePostDataChangeEvent();
    }

    /// <summary>
    /// 获取存储模拟客户端签到的名称
    /// </summary>
    /// <returns></returns>
    public string GetSaveSignKey()
    {
        // Every saved key ends in StartTime, so each activity round reads and writes its own sign,
        // vote and result values; a new StartTime gives keys with nothing saved yet.
        return "activity_gm_sign_" + PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney).StartTime;
    }

    public string GetSaveVoteKey()
    {
        return "activity_gm_vote_"+ PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney).StartTime;
    }

    public string GetSaveResultKey()
    {
        return "activity_gm_result_"+ PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney).StartTime;
    }


    private void OnResponseVote(byte[] obj)
    {
        ResGMActivityVote res = ResGMActivityVote.Parser.ParseFrom(obj);
        // On error the message is saved and shown, and the vote is not stored.
        if (res.ErrorCode > 0)
        {
            PlayerPrefs.SetString(GetSaveResultKey(), ErrorCode[res.ErrorCode] + "(" + res.ErrorCode + ")");
            MessageBoxUtils.ShowMessageBox("投票错误:" + ErrorCode[res.ErrorCode]);
            return;
        }
        MessageBoxUtils.ShowMessageBox("投票成功:" + _strCodeName);
        // _strCodeName is read when the response arrives, so the saved vote is whatever the input
        // holds at that moment.
        PlayerPrefs.SetString(GetSaveVoteKey(), _strCodeName);
        SafePostDataChangeEvent();
    }

    public void OnClickBtnClear()
    {
        _strCodeName = string.Empty;
    }

    public bool IsCanBind(string abbName)
    {
        return true;
    }

    /// <summary>
    /// Only ShowResult shows a message; every listed state returns true. A State outside 0 to 3
    /// throws ArgumentOutOfRangeException from the switch.
    /// </summary>
    public bool CheckIsCanCommit(string abbName)
    {
        switch (EmGiftMoneyState1)
        {
            case EmGiftMoneyState.Before:
            {
              
                break;
            }
            case EmGiftMoneyState.Regist:
            {
            
                break;
            }
            case EmGiftMoneyState.Chosing:
            {
                break;
            }
            case EmGiftMoneyState.ShowResult:
            {
                MessageBoxUtils.ShowMessageBox("活动已经结束,下次再选吧！", () => { }, null);
                break;
            }
            default:
                throw new ArgumentOutOfRangeException();
        }

        return true;
    }


    /// <summary>
    /// The loop does not stop at the first match, so every member with this id gets SignState 1,
    /// and IsManager and IdSelfMemberId come from the last match.
    /// </summary>
    public void UpdateBindByMemberId(uint memberId)
    {
        GiftMoneyActivity curActivity = PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney);
        if (curActivity == null)
        {
            return;
        }
        foreach (var giftMoneyActivityMembers in curActivity.Menbers)
        {
            if (giftMoneyActivityMembers.Static.MemberId == memberId)
            {
                giftMoneyActivityMembers.SignState = 1;
                IsManager = giftMoneyActivityMembers.Static.IsManager;
                IdSelfMemberId = giftMoneyActivityMembers.Static.MemberId;
            }
        }
    }

    /// <summary>
    /// Returns "none" both when no activity is cached and when no member has this id.
    /// </summary>
    public string GetReginNameById(uint memberId)
    {
        GiftMoneyActivity curActivity = PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney);
        if (curActivity == null)
        {
            return "none";
        }
        foreach (var giftMoneyActivityMembers in curActivity.Menbers)
        {
            if (giftMoneyActivityMembers.Static.MemberId == memberId)
            {
                return giftMoneyActivityMembers.Static.Abbreviation;
            }
        }
        return "none";
    }

    /// <summary>
    /// The first member with a matching id decides the result; no match or no activity gives false.
    /// </summary>
    public bool IsHasBindByMemberId(uint memberId)
    {
        GiftMoneyActivity curActivity = PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney);
        if (curActivity == null)
        {
            return false;
        }
        foreach (var giftMoneyActivityMembers in curActivity.Menbers)
        {
            if (giftMoneyActivityMembers.Static.MemberId.Equals(memberId))
            {
                return giftMoneyActivityMembers.SignState == 1;
            }
        }
        return false;
    }


    /// <summary>
    /// Exact, case-sensitive match on Abbreviation; every matching member is marked signed.
    /// </summary>
    public void UpdateBindByName(string abbName)
    {

        GiftMoneyActivity curActivity = PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney);
        if (curActivity == null)
        {
            return;
        }
        foreach (var giftMoneyActivityMembers in curActivity.Menbers)
        {
            if (giftMoneyActivityMembers.Static.Abbreviation.Equals(abbName))
            {
                giftMoneyActivityMembers.SignState = 1;
            }
        }
    }

    public bool IsHasBindByName(string abbName)
    {
        GiftMoneyActivity curActivity = PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney);
        if (curActivity == null)
        {
            return false;
        }
        foreach (var giftMoneyActivityMembers in curActivity.Menbers)
        {
            if (giftMoneyActivityMembers.Static.Abbreviation.Equals(abbName))
            {
                return giftMoneyActivityMembers.SignState == 1;
            }
        }
        return false;
    }

    /// <summary>
    /// Splits on spaces and drops empty pieces, so "AB  XY" gives "AB" and "XY". Each piece is
    /// added to _lstHasChosedCommit whether or not it is legal, and the method returns true if any
    /// piece matches no member.
    /// </summary>
    private bool CheckIsHasUnLegalMember(string names)
    {

        string[] abbNames = names.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
        bool isHasError = false;
        foreach (var abbName in abbNames)
        {
            if (!IsLegalMember(abbName))
            {
                isHasError = true;
            }
            _lstHasChosedCommit.Add(abbName);
        }
        return isHasError;
    }

    /// <summary>
    /// The name is trimmed before the exact match; a cached activity must exist, since Menbers is
    /// read without a null check.
    /// </summary>
    private bool IsLegalMember(string abbName)
    {
        RepeatedField<GiftMoneyActivityMember> lstMembers = PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney).Menbers;
        foreach (var member in lstMembers)
        {
            if (member.Static.Abbreviation.Equals(abbName.Trim()))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// -1 is both the default and the value OnChangeCache writes. A saved id counts only while that
    /// member is still marked signed in the current member list.
    /// </summary>
    public bool IsHasSign()
    {
        var lastSign = PlayerPrefs.GetInt(GetSaveSignKey(), -1);
        return lastSign != -1 && IsHasBindByMemberId((uint)lastSign);
    }

    public bool IsHasVote()
    {
        var voted = PlayerPrefs.GetString(GetSaveVoteKey());
        return !string.IsNullOrEmpty(voted);
    }


    //获取参与活动的玩家
    public string GetMemebers(bool needBind)
    {
       StringBuilder sbName=new StringBuilder();

        var lsgMembers = PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney).Menbers;
        foreach (var member in lsgMembers)
        {

            if (member==null)
            {
                continue;
            }
            sbName.Append(member.GetShowName(needBind)+"  ");
        }

        return sbName.ToString();
    }

    public string GetResult()
    {
       return  GetGiftMoneySendMember();
    }
 

    /// <summary>
    /// For each member, the Reason map values are summed. Members whose total is above 0 get Desc
    /// and NumGift set and join sendInfos, while every member joins infos. Example: totals 2, 0 and
    /// 3, with the own member holding 3 and signed, give NumCanGet 5, NumShouldSend 3 and
    /// NumGrandTotal 2. If the player is unsigned with no saved id, NumShouldSend is 1 and
    /// NumGrandTotal is 4.
    /// </summary>
    protected string GetGiftMoneySendMember()
    {
        var lstMembers = PlayerModel.PlayerData.GetActivityDataById<GiftMoneyActivity>(EmActivityType.GiftMoney).Menbers;
        List<GiftMoneyActivityMember> sendInfos = new List<GiftMoneyActivityMember>();
        NumCanGet = 0;
        NumShouldSend = 0;

        List<GiftMoneyActivityMember> infos = new List<GiftMoneyActivityMember>();
         // GetInt without a default returns 0 for a missing key, which matches nobody because of
         // the check that the id is above 0; a saved -1 casts to 4294967295.
         IdSelfMemberId =(uint)PlayerPrefs.GetInt(GetSaveSignKey());
        foreach (var member in lstMembers)
        {
            
            var reason = member.Reason;
            int totalNum = 0;

            StringBuilder multiInfo=new StringBuilder();
            StringBuilder desc = new StringBuilder();
            foreach (var keyValue in reason)
            {
                // Each key indexes Reason, so reason keys must be 0 to 3.
                multiInfo.Append(string.Format("{0}({1}) ", Reason[keyValue.Key], keyValue.Value));
                totalNum += (int)keyValue.Value;
            }
            if (totalNum > 0)
            {
                desc.Append(string.Format("{0}({1}):{2}个,详情:", member.Static.Name,member.Static.Abbreviation, totalNum));
                desc.Append(multiInfo);
                member.Desc = desc;
                member.NumGift = totalNum;
                sendInfos.Add(member);
            }
            NumCanGet += totalNum;

            if (IdSelfMemberId == member.Static.MemberId && IdSelfMemberId > 0)
            {
                NumShouldSend += totalNum;
            }
            infos.Add(member);
        }

        if (!IsHasSign())
        {
            // Not being signed adds one to the own count.
            NumShouldSend++;
        }
        NumGrandTotal = NumCanGet - NumShouldSend;

        StringBuilder result=new StringBuilder();
        result.AppendLine("<color=green><size=48><b>红包统计:</b></size></color>");

        // Both lists are sorted ascending by VotedCount, then by NumGift.
        sendInfos.Sort(CompareMember);
        infos.Sort(CompareMember);

        result.Append("<size=40>");
        foreach (var abbResult in infos)
        {
            result.AppendLine(abbResult.GetResult());
        }
        result.Append("</size>");


        result.AppendLine();
        result.AppendLine();
        result.AppendLine("<color=green><size=48><b>------------信息详情-------------------</b></size></color>");
        result.Append("<size=40>");
        foreach (var sendInfo in sendInfos)
        {
            result.AppendLine(sendInfo.Desc.ToString());
        }
        result.Append("</size>");
        return result.ToString();
    }


    /// <summary>
    /// Reports the sign status from the saved id. If a vote is saved, it re-splits the vote and
    /// colours each abbreviation white when it matches a member and red when it does not, then
    /// appends any saved vote error.
    /// </summary>
    public string GetSelfDetail()
    {
        StringBuilder resultInfo = new StringBuilder();
        int memberId = PlayerPrefs.GetInt(GetSaveSignKey(), -1);
        if (IsHasSign())
        {
            resultInfo.AppendLine("签到正常:"+GetReginNameById((uint)memberId));
        }
        else
        {
            resultInfo.AppendLine("您没有签到！");
        }

        string votes = PlayerPrefs.GetString(GetSaveVoteKey());
        if (string.IsNullOrEmpty(votes))
        {
            resultInfo.AppendLine("您未参与投票！");
        }
        else
        {

            // The list is cleared first so repeated calls do not pile up earlier entries.
            _lstHasChosedCommit.Clear();
            CheckIsHasUnLegalMember(votes);
            if (_lstHasChosedCommit != null)
            {
                resultInfo.AppendLine("个人投票（红色简称为错误提交）:");
                foreach (var s in _lstHasChosedCommit)
                {
                    resultInfo.Append(string.Format("<color={0}>{1}</color> ", IsLegalMember(s) ? "white" : "red", s));
                }
            }

            string result = PlayerPrefs.GetString(GetSaveResultKey());
            if (!string.IsNullOrEmpty(result))
            {
                resultInfo.AppendLine(result);
            }
        }

        return resultInfo.ToString();
    }

    /// <summary>
    /// Ascending order: VotedCount 2 against 5 gives -1, and NumGift breaks ties.
    /// </summary>
    private int CompareMember(GiftMoneyActivityMember x, GiftMoneyActivityMember y)
    {
       if (x.VotedCount==y.VotedCount)
       {
           return x.NumGift.CompareTo(y.NumGift);
       }
       return x.VotedCount.CompareTo( y.VotedCount);
    }

    /// <summary>
    /// Convert.ToUInt32 throws for text that is not a number, is negative or overflows, and gives 0
    /// for null. Values 0 to 9999 are sent as Delayed, and a server error is shown as its raw
    /// number.
    /// </summary>
    public void OnClickModifyTime()
    {
        bool isInputError = false;
        uint delay = 0;

        try
        {
            delay = Convert.ToUInt32(StrNewTime);

        }
        catch (Exception)
        {

            isInputError = true;
        }
        if (delay>=10000)
        {
            isInputError = true;
        }

        if (isInputError)
        {
            MessageBoxUtils.ShowMessageBox("时间输入错误(0<x<10000)：" + StrNewTime);
            return;
        }
        NoObjSingleton<PomeloClient>.Instance.Request(CmdWrapper.Types.CmdType.ReqGmactivityModify,new ReqGMActivityModify()
        {
            Aid = GetActivityData().Static.Aid,
            Delayed= delay
        },obj =>
        {
            ResGMActivityModify res = ResGMActivityModify.Parser.ParseFrom(obj);
            if (res.ErrorCode>0)
            {
                MessageBoxUtils.ShowMessageBox("更改活动时间错误:" + res.ErrorCode);
            }
        },null);
    }

    /// <summary>
    /// The change and end-edit handlers both keep the raw text; parsing waits until the click.
    /// </summary>
    public void OnIptTimeChanged(string arg0)
    {
        StrNewTime = arg0;
    }

    public void OnEndEditTime(string arg0)
    {
        StrNewTime = arg0;
    }

    /// <summary>
    /// Keeps the raw time-span text from its input field.
    /// </summary>
    public void OnIptTimeSpanChanged(string arg0)
    {
        StrNewTimeSpan = arg0;
    }

    public void OnEndEditTimeSpan(string arg0)
    {
        StrNewTimeSpan = arg0;
    }
}
