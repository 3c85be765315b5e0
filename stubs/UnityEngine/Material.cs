// Stand-in for UnityEngine.Material: nothing is drawn; texture placement is kept.
namespace UnityEngine
{
    public class Material : Object
    {
        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        public Vector2 mainTextureOffset { get; set; }

        public void SetColor(string name, Color value)
        {
        }

        public void SetTexture(string name, Texture value)
        {
        }

        public void SetTextureScale(string name, Vector2 value)
        {
        }
    }
}
