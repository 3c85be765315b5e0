// Stand-in for UnityEngine.MaterialPropertyBlock: nothing is drawn.
namespace UnityEngine
{
    public class MaterialPropertyBlock
    {
        public void SetColor(string name, Color value)
        {
        }
    }
}
