using System.Collections.Generic;
using UnityEngine;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    /// <summary>
    /// Shows level-up tip lines one after another, each made from Tip; a line that ends brings on
    /// the next, and the group removes itself after the last.
    /// </summary>
    public class TipsGroup : MonoBehaviour
    {
        [SerializeField] protected HeroExpLevelUpText Tip;

        private readonly Queue<HeroExpLevelUpText> _tips = new Queue<HeroExpLevelUpText>();

        protected void OnEnable()
        {
            HeroExpLevelUpText.TipsEndAct += ShowNext;
        }

        protected void OnDisable()
        {
            HeroExpLevelUpText.TipsEndAct -= ShowNext;
        }

        public void SetDatas(List<LevelUpTipsData> datas)
        {
            foreach (var data in datas)
            {
                var tip = Instantiate(Tip, transform, false);
                tip.SetData(data);
                tip.gameObject.SetActive(false);
                _tips.Enqueue(tip);
            }
            ShowNext();
        }

        private void ShowNext()
        {
            if (_tips.Count == 0)
            {
                Destroy(gameObject);
                return;
            }
            var tip = _tips.Dequeue();
            tip.gameObject.SetActive(true);
            tip.Show();
        }
    }
}
