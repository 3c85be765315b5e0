/*
 * Shows the 3D model that matches a tile's castle function type under this building view. Awake
 * fills a static type-to-prefab table from the prefab fields of the first instance that wakes.
 * Init hides every cached model, then reactivates or instantiates the model for the tile's type,
 * so each view keeps at most one model per type. InitByType instead instantiates from a raw
 * integer and reports whether the type was known.
 */
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.World
{
    public class UserFunBuildView : BuildingView
    {
        public Vector3 LocalPosition = new Vector3(0, 0.01f, 0);
        /// <summary>
        /// Models already created under this view, keyed by type, so repeated Init calls reuse them
        /// instead of instantiating again.
        /// </summary>
        private readonly Dictionary<WorldCastleFunType, GameObject> _models = new Dictionary<WorldCastleFunType, GameObject>();
        
        // intelligence
        public GameObject IntelligencePrefab;
        public GameObject ManufacturePrefab;
        public GameObject DefensePrefab;
        public GameObject ResourcePrefab;
        public GameObject TechnologyPrefab;
        public GameObject SocialPrefab;
    
        /// <summary>
        /// Shared by all instances and built only once, so prefab fields set on later instances
        /// never change it.
        /// </summary>
        static Dictionary<WorldCastleFunType, GameObject> _typeToPrefab = null;
        protected void Awake()
        {
            if (_typeToPrefab == null)
            {
                _typeToPrefab = new Dictionary<WorldCastleFunType, GameObject>()
                {
                    {WorldCastleFunType.UserFun1, IntelligencePrefab},
                    {WorldCastleFunType.UserFun2, ManufacturePrefab},
                    {WorldCastleFunType.UserFun3, DefensePrefab},
                    {WorldCastleFunType.UserFun4, ResourcePrefab},
                    {WorldCastleFunType.UserFun5, TechnologyPrefab},
                    {WorldCastleFunType.UserFun6, SocialPrefab},
                };            
            }
        }

        public override void Init(TilePointData wp)
        {
            base.Init(wp);

            // Hide every model first so that only the one for the new type stays visible after
            // re-initialising.
            foreach (var keyValuePair in _models)
            {
                keyValuePair.Value.SetActive(false);
            }
            if (_models.ContainsKey(wp.CastleFunType))
            {
                _models[wp.CastleFunType].SetActive(true);
            }
            else
            {
                // The indexer throws KeyNotFoundException when the type has no entry in the table.
                var go = GameObject.Instantiate(_typeToPrefab[wp.CastleFunType], transform, false);
                go.transform.localPosition = LocalPosition;
                _models.Add(wp.CastleFunType, go);
            }
        }
        
        public override bool InitByType(int castleFunType)
        {
            base.InitByType(castleFunType);
            // Any int casts to the enum, so unknown values are caught by the table lookup below
            // rather than by the cast.
            var cType = (WorldCastleFunType)castleFunType;
            if (_typeToPrefab.ContainsKey(cType) == false)
            {
                return false;
            }

            // Unlike Init, this model is not stored in _models, so later Init calls neither hide
            // nor reuse it.
            var go = GameObject.Instantiate(_typeToPrefab[cType], transform, false);
            go.transform.localPosition = LocalPosition;
            return true;
        }
    }
}
