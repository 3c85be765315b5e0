/*
 * Shows a rank's localized name from the rank config and loads its icon from "rank_" plus the rank
 * level, then resizes the image to the sprite's own size.
 */
using Assets.CustomAssets.Scripts.Foundation.Res;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using Assets.CustomAssets.Scripts.Model.ClientSync.Gds;
using Assets.CustomAssets.Scripts.Model.Gds;
using UFramework;
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class RankCard : MonoBehaviour
    {

        [SerializeField] protected Text RankNameTxt;
        [SerializeField] protected Image RankMark; 


        public void SetRank(int ranklevel,bool isUp=false)
        {
            Rank rank = GdsManager.Instance.GetGds<GdsRank>().GetItemById(ranklevel);
            RankNameTxt.text = LangUtil.GetString(rank.Name);
            RankMark.sprite = Assets.CustomAssets.Scripts.Foundation.Res.Assets.Load<Sprite>(FileUtil.GetFileFullPath("rank_" + ranklevel));
            RankMark.SetNativeSize();
        }

        
    }
}
