// Stand-in for LoopScrollRect (UnityEngine.UI): a scroll rect that makes its cells itself, totalCount of them,
// from the prefab that prefabNameFunc names for the index (loaded with Resources.Load) or else from its cell
// template, reusing returned cells of the same prefab. Each cell is filled through initializeCellFunc(cell,
// index) or else sent "ScrollCellIndex" with its index; cells also get OnSpawned/OnDespawned. Without a
// screen to measure, the view here always reaches past the content, so UpdateItems (written by the
// direction's subclass) keeps adding cells at both ends until all totalCount cells from the start index are there.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public abstract class LoopScrollRect : ScrollRect
    {
        /// <summary>The parent of the cells (ScrollRect's content; the engine stand-in's ScrollRect keeps none).</summary>
        public RectTransform content;
        [HideInInspector] public int totalCount;
        public Action<Transform, int> initializeCellFunc;
        public Func<int, string> prefabNameFunc;
        /// <summary>The cell template; a blank one stands in when the scene gives none.</summary>
        [SerializeField] GameObject cellPrefab;

        /// <summary>The space between cells; the engine stand-in's layouts keep none.</summary>
        protected float contentSpacing;
        protected float threshold;
        protected int itemTypeStart;
        protected int itemTypeEnd;
        protected int directionSign;
        protected GridLayoutGroup m_GridLayout;

        readonly Dictionary<string, List<RectTransform>> _freeCells = new Dictionary<string, List<RectTransform>>();
        readonly Dictionary<RectTransform, string> _cellPrefabNames = new Dictionary<RectTransform, string>();

        protected abstract float GetSize(RectTransform item);
        protected abstract float GetDimension(Vector2 vector);
        protected abstract Vector2 GetVector(float value);
        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        protected override void Awake()
        {
            base.Awake();
            var grids = content != null ? content.GetComponents<GridLayoutGroup>() : new GridLayoutGroup[0];
            m_GridLayout = grids.Length > 0 ? grids[0] : null;
            if (cellPrefab != null) cellPrefab.SetActive(false);
        }

        public void ClearCells()
        {
            itemTypeStart = 0;
            itemTypeEnd = 0;
            totalCount = 0;
            ReturnAllCells();
        }

        public void RefillCells(int offset = 0)
        {
            ReturnAllCells();
            itemTypeStart = Mathf.Clamp(offset, 0, Mathf.Max(totalCount, 0));
            itemTypeEnd = itemTypeStart;
            Fill();
        }

        /// <summary>Fills every cell again with its index.</summary>
        public void RefreshCells()
        {
            if (content == null) return;
            int index = itemTypeStart;
            foreach (var cell in Cells())
                InitializeCell(cell, index++);
        }

        void LateUpdate()
        {
            Fill();
        }

        void Fill()
        {
            if (content == null) return;
            var view = new Bounds(Vector3.zero, new Vector3(4f, 4f, 0f));
            var filled = new Bounds(Vector3.zero, Vector3.zero);
            while (true)
            {
                int start = itemTypeStart, end = itemTypeEnd;
                UpdateItems(view, filled);
                if (start == itemTypeStart && end == itemTypeEnd) break;
            }
        }

        protected float NewItemAtStart()
        {
            if (itemTypeStart <= 0) return 0f;
            itemTypeStart--;
            RectTransform cell = TakeCell(itemTypeStart);
            cell.SetAsFirstSibling();
            return GetSize(cell);
        }

        protected float NewItemAtEnd()
        {
            if (itemTypeEnd >= totalCount) return 0f;
            RectTransform cell = TakeCell(itemTypeEnd);
            cell.SetAsLastSibling();
            itemTypeEnd++;
            return GetSize(cell);
        }

        protected float DeleteItemAtStart()
        {
            var cells = Cells();
            if (cells.Count <= 1) return 0f;
            float size = GetSize(cells[0]);
            ReturnCell(cells[0]);
            itemTypeStart++;
            return size;
        }

        protected float DeleteItemAtEnd()
        {
            var cells = Cells();
            if (cells.Count <= 1) return 0f;
            RectTransform cell = cells[cells.Count - 1];
            float size = GetSize(cell);
            ReturnCell(cell);
            itemTypeEnd--;
            return size;
        }

        List<RectTransform> Cells()
        {
            var cells = new List<RectTransform>();
            foreach (Transform child in content)
                if (child.gameObject.activeSelf && child is RectTransform rt && _cellPrefabNames.ContainsKey(rt)) cells.Add(rt);
            return cells;
        }

        RectTransform TakeCell(int index)
        {
            string prefabName = prefabNameFunc != null ? prefabNameFunc(index) : "";
            if (!_freeCells.TryGetValue(prefabName, out var free)) _freeCells[prefabName] = free = new List<RectTransform>();
            RectTransform cell;
            if (free.Count > 0)
            {
                cell = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
            }
            else
            {
                if (cellPrefab == null) { cellPrefab = new GameObject("Cell"); cellPrefab.SetActive(false); }
                GameObject template = prefabName != "" ? Resources.Load<GameObject>(prefabName) : cellPrefab;
                cell = (RectTransform)Instantiate(template, content, false).transform;
                _cellPrefabNames[cell] = prefabName;
            }
            cell.SetParent(content, false);
            cell.gameObject.SetActive(true);
            cell.gameObject.BroadcastMessage("OnSpawned", null, SendMessageOptions.DontRequireReceiver);
            InitializeCell(cell, index);
            return cell;
        }

        void InitializeCell(RectTransform cell, int index)
        {
            cell.name = "Cell" + index;
            if (initializeCellFunc != null) initializeCellFunc(cell, index);
            else cell.gameObject.SendMessage("ScrollCellIndex", index, SendMessageOptions.DontRequireReceiver);
        }

        void ReturnCell(RectTransform cell)
        {
            cell.gameObject.BroadcastMessage("OnDespawned", null, SendMessageOptions.DontRequireReceiver);
            cell.gameObject.SetActive(false);
            cell.SetParent(transform, false);
            _freeCells[_cellPrefabNames[cell]].Add(cell);
        }

        void ReturnAllCells()
        {
            if (content == null) return;
            foreach (var cell in Cells()) ReturnCell(cell);
        }
    }
}
