using Assets.CustomAssets.Scripts.Foundation.ModelView;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.ModelView.World;
using Assets.CustomAssets.Scripts.View.Ui;
using Com.Albetro.Cod.Protocol;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.World
{
    /// <summary>
    /// A world point's object on the map: it stands on the point's tile and its name label follows it.
    /// Pooled, so each Init may show another point.
    /// </summary>
    public class BuildingView : ViewBase<BuildingModelView>
    {
        [SerializeField]
        protected BuildingNameView _buildingName;

        public virtual void OnEnable()
        {
        }

        public virtual void OnDisable()
        {
        }

        public virtual void Init(TilePointData wp)
        {
            ModelView.PointDataData = wp;
            transform.position = WorldMapHelper.GetPositionByCoord(wp.Coord);
            if (_buildingName != null)
            {
                _buildingName.SetTarget(transform);
            }
            // A plain tile (the city's copy that the move window shows) has no name.
            if (wp.Type != WorldPointType.PointtypeNone)
            {
                SetName();
            }
        }

        public virtual bool InitByType(int castleFunType)
        {
            return true;
        }

        public virtual void SetName()
        {
        }

        protected override void Refresh(object dataChangedInfos = null)
        {
        }
    }
}
