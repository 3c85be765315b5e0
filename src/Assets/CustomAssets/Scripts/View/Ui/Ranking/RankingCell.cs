/*
 * Displays one leaderboard entry and keeps a single highlighted selection across all cells. A
 * click broadcasts the cell's entry through the static OnClickRankCell delegate. Every enabled
 * cell is subscribed to it and turns its Select marker on only if the broadcast entry matches the
 * one it holds. SetData should run before any click so _rankInfo is set.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Com.Albetro.Cod.Protocol;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CustomAssets.Scripts.View.Ui.Ranking
{
    public class RankingCell : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by every cell and by RankingView; cells subscribe in OnEnable
        /// and unsubscribe in OnDisable, so disabled cells neither react nor stay referenced.
        /// </summary>
        public static System.Action<RankingProtoInfo> OnClickRankCell;
        [SerializeField] protected Button CellButton;
        [SerializeField] protected Text RankText;
        [SerializeField] protected Text ForceText;
        [SerializeField] protected Text NameText;
        [SerializeField] protected GameObject First;
        [SerializeField] protected GameObject Second;
        [SerializeField] protected GameObject Third;
        [SerializeField] protected GameObject Select;
        RankingProtoInfo _rankInfo;

        protected void Start()
        {
        }

        protected void OnEnable()
        {
            CellButton.onClick.AddListener(OnCellClick);
            OnClickRankCell += OnSelectCell;
        }

        protected void OnDisable()
        {
            CellButton.onClick.RemoveListener(OnCellClick);
            OnClickRankCell -= OnSelectCell;
        }

        private void OnSelectCell(RankingProtoInfo obj)
        {
            // Every subscribed cell runs this, so the marker goes on for the matching cell and off
            // for all the others.
            Select.SetActive(obj == _rankInfo);
        }

        private void OnCellClick()
        {
            EDebug.Log("OnCellClick");
            Utility.SafePostEvent(OnClickRankCell, _rankInfo);
        }

        public void SetData(RankingProtoInfo rankInfo)
        {
            _rankInfo = rankInfo;

            // The three marker objects are reset first so a repeated SetData never leaves an
            // earlier one showing. Ranks 1 to 3 turn one back on and give RankText its own color,
            // and any other rank gets white.
            First.SetActive(false);
            Second.SetActive(false);
            Third.SetActive(false);
            switch (_rankInfo.Rank)
            {
                case 1:
                    RankText.color = new Color(246 / 255F, 236 / 255F, 121 / 255F);
                    First.SetActive(true);
                    break;
                case 2:
                    RankText.color = new Color(179 / 255F, 180 / 255F, 180 / 255F);
                    Second.SetActive(true);
                    break;
                case 3:
                    RankText.color = new Color(176 / 255F, 91 / 255F, 58 / 255F);
                    Third.SetActive(true);
                    break;
                default:
                    RankText.color = new Color(255 / 255F, 255 / 255F, 255 / 255F);
                    break;
            }

            RankText.text = _rankInfo.Rank.ToString();
            ForceText.text = _rankInfo.Score.ToString();
            NameText.text = _rankInfo.Name;
        }
    }
}
