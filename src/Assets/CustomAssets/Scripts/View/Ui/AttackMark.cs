/*
 * UI marker whose only behaviour is setting the local scale of its image. MarkImg is a serialized
 * field assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.CustomAssets.Scripts.Model;

namespace Assets.CustomAssets.Scripts.View.Ui
{
    public class AttackMark : MonoBehaviour
    {
        [SerializeField]
        protected Image MarkImg;

        public AttackMark()
        {
        }

        public void SetScale(Vector3 scale)
        {
            MarkImg.transform.localScale = scale;
        }
    }
}
