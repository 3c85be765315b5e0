/*
 * Plays a short pop-up animation for each reward in ModelView.RewardList and closes the window
 * when the last one finishes. SetRewardInfo starts one LoadItem coroutine per reward, staggered by
 * 0.3 seconds. Each coroutine clones the ItemReward template, fades and lifts it, fills it by
 * reward type, and destroys it at the end.
 */
using System.Collections;
using CustomAssets.Scripts.ModelView.Ui;
using CustomAssets.Scripts.View.Ui.BackPackView;
using Assets.CustomAssets.Scripts.Foundation.UI;
using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;
using DG.Tweening;
using Google.Protobuf.Collections;
using UFramework;
using UnityEngine;

/// <summary>
/// 表现获取的物品
/// 
/// </summary>
public class GetRewardsItemView : Window<GetRewardsItemModelView>
{
    public ItemRect ItemReward;

    /// <summary>
    /// 设置物品的动画表现
    /// </summary>
    /// <param name="rewardInfos"></param>
    public void SetRewardInfo(RepeatedField<RewardInfo> rewardInfos)
    {  
        int index = 0;
        foreach (var rewardInfo in rewardInfos)
        {
            // The delay grows by 0.3 s per index (0, 0.3, 0.6, ...), and only the final reward
            // gets isLast, so it alone closes the window. With an empty list nothing starts, and
            // this code does not close the window.
            StartCoroutine(LoadItem(rewardInfo, index * 0.3f, index == rewardInfos.Count - 1));
            index ++;
        }
    }

    private IEnumerator LoadItem(RewardInfo rewardInfo,float delay,bool isLast)
    {
        yield return new WaitForSeconds(delay);
        ItemRect item = Instantiate(ItemReward, transform, false);
        item.gameObject.SetActive(true);
        item.SetNew(false);
        CanvasGroup canvasGroup = item.gameObject.GetComponent<CanvasGroup>();
        // Alpha is forced to start at 0 and fades in over 0.3 s, then waits 0.7 s and fades out
        // over 0.3 s, ending at 1.3 s, when the move chain below also ends.
        canvasGroup.DOFade(1, 0.3F).ChangeStartValue(0f, -1).OnComplete(() =>
        {
            canvasGroup.DOFade(0, 0.3F).SetDelay(0.7F);
        });
        // The move runs 0.3 s to y 110, 0.7 s to y 230 and 0.3 s to y 460. Since every item lasts
        // 1.3 s, the last-started item finishes last, and closing then does not cut off the
        // others.
        item.transform.DOLocalMoveY(110, 0.3F).OnComplete(() =>
        {
            item.transform.DOLocalMoveY(230, 0.7F).OnComplete(() =>
            {
                item.transform.DOLocalMoveY(460, 0.3F).OnComplete(() =>
                {
                    try
                    {
                        Destroy(item.gameObject);
                        if (isLast)
                        {
                            Close(WindowAni.CloseAniNone);
                        }
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError((e.ToString()));
                    }
                });
            });
        });
        switch (rewardInfo.RewardType)
        {
            case RewardType.Resource:
            case RewardType.Item:    
                item.SetItemId(rewardInfo.Id);
                item.SetRewardNum(rewardInfo.Value);
                break;
            // A weapon reward shows the icon and rarity of its first weapon.
            case RewardType.Weapon:
                if (rewardInfo.Weapon.Count > 0 && rewardInfo.Weapon[0].getWeaponBasic() != null)
                {
                    item.SetWeaponData(rewardInfo.Weapon[0].getCurrentQuality(), rewardInfo.Weapon[0].getWeaponBasic().IconName);
                }
                item.SetRewardNum(rewardInfo.Value);
                break;
            case RewardType.Hero:   
                item.SetHeroListId(rewardInfo.Id);
                item.SetRewardNum(rewardInfo.Value);
                break;
        }
    }
   
    protected override void Refresh(object dataChangedInfos = null)
    {
        SetRewardInfo(ModelView.RewardList);
    }
}
