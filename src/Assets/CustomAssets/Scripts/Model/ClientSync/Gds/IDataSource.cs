using Assets.CustomAssets.Scripts.Model.Gds;

namespace Assets.CustomAssets.Scripts.Model.ClientSync.Gds
{
    /// <summary>
    /// Where the battle logic gets its tables; GdsManager is the game's source.
    /// </summary>
    public interface IDataSource
    {
        T GetGds<T>() where T : BaseGds;
    }
}
