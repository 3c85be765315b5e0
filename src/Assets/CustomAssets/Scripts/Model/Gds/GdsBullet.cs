using UFramework;

namespace Assets.CustomAssets.Scripts.Model.Gds
{
    /// <summary>
    /// The Bullet table. No code looks its rows up, so loading only parses them.
    /// </summary>
    public class GdsBullet : BaseGds
    {
        public override void LoadData()
        {
            base.LoadData();
            Bullet_ARRAY.Parser.ParseFrom(RowData);
        }
    }
}
