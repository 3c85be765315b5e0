// Stand-in for the AIHelp support chat SDK's Android binding: no support service is reachable here, so nothing is shown or sent.
using System.Collections.Generic;

public class ElvaChatServiceSDKAndroid : IElvaChatServiceSDK
{
    /// <summary>
    /// The three ids are dropped and nothing is initialised, whereas the SDK's own Android binding
    /// passes them to its native side when it is built.
    /// </summary>
    public ElvaChatServiceSDKAndroid(string appId, string domain, string partnerId)
    {
    }

    public void setName(string gameName)
    {
    }

    public void setServerId(string serverId)
    {
    }

    public void setUserId(string userId)
    {
    }

    public void setUserName(string userName)
    {
    }

    public void setSDKLanguage(string lang)
    {
    }

    public void setFcmToken(string deviceToken, bool isVip)
    {
    }

    public void showFAQs(Dictionary<string, object> config)
    {
    }

    public void showElva(string playerName, string playerUid, string serverId, string showConversationFlag)
    {
    }

    public void showElva(string playerName, string playerUid, string serverId, string showConversationFlag, Dictionary<string, object> config)
    {
    }

    public void showElvaOP(string playerName, string playerUid, string serverId, string showConversationFlag)
    {
    }

    public void showElvaOP(string playerName, string playerUid, string serverId, string showConversationFlag, Dictionary<string, object> config)
    {
    }

    public void showElvaOP(string playerName, string playerUid, string serverId, string showConversationFlag, Dictionary<string, object> config, int defaultTabIndex)
    {
    }

    public void showConversation(string playerUid, string serverId)
    {
    }

    public void showURL(string url)
    {
    }

    public void showVIPChat(string webAppId)
    {
    }

    public void showStoreReview()
    {
    }
}
