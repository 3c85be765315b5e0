// Stand-in for the AIHelp support chat SDK's IElvaChatServiceSDK: the calls the game makes on it.
using System.Collections.Generic;

public interface IElvaChatServiceSDK
{
    void setName(string gameName);

    void setServerId(string serverId);

    void setUserId(string userId);

    void setUserName(string userName);

    void setSDKLanguage(string lang);

    void setFcmToken(string deviceToken, bool isVip);

    void showFAQs(Dictionary<string, object> config);

    void showElva(string playerName, string playerUid, string serverId, string showConversationFlag);

    void showElva(string playerName, string playerUid, string serverId, string showConversationFlag, Dictionary<string, object> config);

    void showElvaOP(string playerName, string playerUid, string serverId, string showConversationFlag);

    void showElvaOP(string playerName, string playerUid, string serverId, string showConversationFlag, Dictionary<string, object> config);

    void showElvaOP(string playerName, string playerUid, string serverId, string showConversationFlag, Dictionary<string, object> config, int defaultTabIndex);

    void showConversation(string playerUid, string serverId);

    void showURL(string url);

    void showVIPChat(string webAppId);

    void showStoreReview();
}
