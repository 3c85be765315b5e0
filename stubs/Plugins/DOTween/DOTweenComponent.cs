// Stand-in for DOTween's hidden DG.Tweening.Core.DOTweenComponent: the object whose Update advances the tweens.
using UnityEngine;

namespace DG.Tweening
{
    internal class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
