using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Com.Albetro.Cod.Protocol;

namespace Assets.CustomAssets.Scripts.ModelView.Ui.World
{
    /// <summary>
    /// The march that an army on the world map shows.
    /// </summary>
    public class MarchArmyModelView : ModelViewBase
    {
        public MarchInfo MarchInfo;
    }
}
