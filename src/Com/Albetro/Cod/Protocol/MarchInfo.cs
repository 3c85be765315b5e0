using System;
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Model.World;
using UnityEngine;

namespace Com.Albetro.Cod.Protocol
{
    /// <summary>
    /// The client's own times of a march, in server milliseconds; they are not sent on the wire.
    /// </summary>
    public sealed partial class MarchInfo
    {
        public long StartTime { get; set; }

        public long EndTime { get; set; }

        public TilePoint FromTile()
        {
            return new TilePoint(From);
        }

        public TilePoint ToTile()
        {
            return new TilePoint(To);
        }

        public Vector3 FromPoint()
        {
            return WorldMapHelper.GetPositionByCoord(FromTile());
        }

        public Vector3 ToPoint()
        {
            return WorldMapHelper.GetPositionByCoord(ToTile());
        }

        /// <summary>
        /// Seconds that gathering the whole load takes; gathering starts when the march arrives.
        /// </summary>
        public float GetCollectTotalTime()
        {
            return MarchCollect.MaxValue / MarchCollect.OutputSpeed;
        }

        public float GetHasCollectTime()
        {
            return Mathf.Clamp((Utility.GetServerTime() - EndTime) / 1000f, 0f, GetCollectTotalTime());
        }

        public int GetLeftCollectTime()
        {
            return (int)(GetCollectTotalTime() - GetHasCollectTime());
        }
    }
}
