/*
 * Keeps a pool of sprite cells covering the map viewport and moves them as the viewport moves. The
 * first ViewportMoved event runs Init, which creates 3120 cells, 52 rows of 60 columns, from the
 * viewport's LeftTop and yields now and then to spread the work over frames. Later events run
 * UpdateViewport, which moves cells whose coordinates left the viewport onto uncovered
 * coordinates, and creates new cells only when no spare one is left. The _isRefreshing flag makes
 * any event that arrives during a refresh get logged and dropped.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.CustomAssets.Scripts.Model.ClientSync;
using Assets.CustomAssets.Scripts.Model.World;
using Assets.CustomAssets.Scripts.ModelView.World;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.View.World
{
    public class ResourceLayerViewport : MonoBehaviour
    {
        public WorldMapView MapView;

        public GameObject ResourceTilePrefab;

        public int TileCount;
        bool _inited;
        bool _isRefreshing;
        [HideInInspector]
        public const string RES_PREFIX = "Ui/Features/MonsterInfo/Sprites/";
        /// <summary>
        /// Maps each covered tile coordinate to the renderer of the cell placed there.
        /// </summary>
        private Dictionary<TilePoint, SpriteRenderer> ViewTiles;

        void Awake()
        {
            _inited = false;
            _isRefreshing = false;
            ViewTiles = new Dictionary<TilePoint, SpriteRenderer>();
        }

        // Use this for initialization
        void Start()
        {

        }

        void OnEnable()
        {
            WorldMapModelView.ViewportMoved += RefreshView;
        }

        void OnDisable()
        {
            WorldMapModelView.ViewportMoved -= RefreshView;
        }

        // Update is called once per frame
        void Update()
        {
            // Copies the cell count into the public field every frame.
            TileCount = ViewTiles.Count;
        }

        private void RefreshView()
        {
            // The move is dropped, not queued, so the layer can lag until the next ViewportMoved
            // event.
            if (_isRefreshing)
            {
                Debug.LogError("update layer before refreshing is finished");
                return;
            }

            if (!_inited) StartCoroutine(Init());
            else
            {
                StartCoroutine(UpdateViewport());
            }
        }

        IEnumerator UpdateViewport()
        {
            _isRefreshing = true;

            var vp = MapView.ModelView.ViewportArea;

            // Coordinates now outside the viewport are collected up front; their cells are the
            // ones that get reused.
            var temp =
                ViewTiles
                    .Where(pair => !vp.Contains(pair.Key))
                    .Select(pair => pair.Key)
                    .ToList();


            var cur = vp.LeftTop;
            // Walks the same 60-wide grid as Init, row by row from LeftTop.
            for (var i = 0; i < 3120; i++)
            {
                if (!ViewTiles.ContainsKey(cur))
                {
                    var dwp = WorldMapHelper.CreateDefaultWp(cur);
                    // A new cell is created only when no out-of-view cell is left to reuse.
                    if (temp.Count == 0)
                    {
                        var sr = CreateCell(dwp);
                        ViewTiles.Add(cur, sr);
                    }
                    else
                    {
                        // Taking from the end keeps each RemoveAt cheap.
                        var first = temp[temp.Count - 1];
                        temp.RemoveAt(temp.Count-1);

                        var o = ViewTiles[first];

                        o.transform.localPosition = WorldMapHelper.GetPositionByCoord(cur);

                        // The cell is re-keyed to its new coordinate so the next refresh sees it
                        // as covered.
                        ViewTiles.Remove(first);
                        ViewTiles.Add(cur, o);
                    }
                }
                cur.X++;
                // Wraps to the next row, for example with LeftTop.X 10, X reaching 70 goes back to
                // 10 and Z grows by 1.
                if (cur.X >= vp.LeftTop.X + 60)
                {
                    cur.X -= 60;
                    cur.Z += 1;
                }
            }

            // The whole walk runs in one frame, so the flag is cleared before the only yield.
            _isRefreshing = false;
            yield return null;
        }

        IEnumerator Init()
        {
            int n = 0;
            _isRefreshing = true;

            var vp = MapView.ModelView.ViewportArea;

            var cur = vp.LeftTop;
            for (var i = 0; i < 3120; i++)
            {
                var dwp = WorldMapHelper.CreateDefaultWp(cur);
                var sr = CreateCell(dwp);

                ViewTiles.Add(cur, sr);

                cur.X++;
                if (cur.X >= vp.LeftTop.X + 60)
                {
                    cur.X -= 60;
                    cur.Z += 1;
                }
                n++;
                // n goes past 200 after 201 cells, so Init yields once for every 201 cells made;
                // other events stay blocked until it ends.
                if (n > 200)
                {
                    n = 0;
                    yield return null;
                }
            }

            _inited = true;
            _isRefreshing = false;
            yield return null;
        }

        /// <summary>
        /// Parenting with worldPositionStays false makes the coordinate position local to this
        /// layer.
        /// </summary>
        protected SpriteRenderer CreateCell(TilePointData wp)
        {
            var pos = WorldMapHelper.GetPositionByCoord(wp.Coord);

            GameObject cell = Instantiate(ResourceTilePrefab);
            cell.transform.SetParent(transform, false);
            cell.transform.localPosition = pos;

            var sr = cell.GetComponent<SpriteRenderer>();
            return sr;
        }


    }
}
