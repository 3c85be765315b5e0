// Stand-in for UnityEngine.RenderTexture: nothing is rendered; a blank placeholder texture.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
        }

        public void Release()
        {
        }
    }
}
