namespace Assets.CustomAssets.Scripts.Foundation.Camera.DrawMapFromCamera
{
    /// <summary>
    /// A battle scene's minimap: its picture and size, as text from the scene table.
    /// </summary>
    public class MiniMapInfo
    {
        public string Id;
        public string CoordinateX;
        public string CoordinateY;
        public string PicName;
    }
}
