/*
 * Drives a row of star toggles: SetMax shows only the first value stars, SetStar turns on the
 * first value stars, and AniStar enables the Animator on one star.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CustomAssets.Scripts.View.Ui.HeroSelect
{
    public class StarGroup : MonoBehaviour
    {
        [SerializeField] protected Toggle[] Stars;

        /// <summary>
        /// 设置最大星级
        /// </summary>
        /// <param name="value">星数</param>
        public void SetMax(int value)
        {
            int index = 0;
            foreach (var star in Stars)
            {
                // With value 3 and five stars, stars 0–2 are active and 3–4 hidden.
                star.gameObject.SetActive(value > index);
                index++;
            }
        }

        public void SetStar(int value)
        {
            int index = 0;
            foreach (var star in Stars)
            {
                star.isOn = value > index;
                index ++;
            }
        }

        public void AniStar(int value)
        {
            // value is 1-based: 1 animates the first star, and 0 or anything above Stars.Length is
            // out of range.
            Stars[value - 1].GetComponent<Animator>().enabled = true;
        }
    }
}
