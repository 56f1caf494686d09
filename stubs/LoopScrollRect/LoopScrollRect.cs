// Stand-in for the LoopScrollRect plug-in (a scroll view that reuses a pool of cells): a small
// working replacement. RefillCells puts one cell for each of totalCount entries under the content,
// made from prefabSource's prefab (a blank cell when the prefab names none), and sends each cell
// "ScrollCellIndex" with its entry's index, as the plug-in does for the cells it shows; with
// nothing drawn, every cell counts as shown.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>Where the cells come from: the prefab at Resources path prefabName.</summary>
    [System.Serializable]
    public class LoopScrollPrefabSource
    {
        public string prefabName = "";
        public int poolSize = 5;

        public virtual GameObject GetObject()
        {
            GameObject prefab = string.IsNullOrEmpty(prefabName) ? null : Resources.Load<GameObject>(prefabName);
            return prefab != null ? Object.Instantiate(prefab) : new GameObject("Cell");
        }

        public virtual void ReturnObject(Transform go)
        {
            Object.Destroy(go.gameObject);
        }
    }

    public abstract class LoopScrollRect : ScrollRect
    {
        public LoopScrollPrefabSource prefabSource = new LoopScrollPrefabSource();
        /// <summary>Entries in the list; negative would be endless, which no caller asks for.</summary>
        public int totalCount;
        public bool reverseDirection;

        readonly List<Transform> cells = new List<Transform>();

        /// <summary>Rebuilds the cells from entry offset on.</summary>
        public void RefillCells(int offset = 0)
        {
            ClearCells();
            for (int i = Mathf.Max(0, offset); i < totalCount; i++)
            {
                Transform cell = prefabSource.GetObject().transform;
                cell.SetParent(content, false);
                cells.Add(cell);
                cell.gameObject.SendMessage("ScrollCellIndex", i);
            }
        }

        /// <summary>Sends each cell its index again, for entries whose data changed.</summary>
        public void RefreshCells()
        {
            for (int i = 0; i < cells.Count; i++)
                if (cells[i] != null) cells[i].gameObject.SendMessage("ScrollCellIndex", i);
        }

        public void ClearCells()
        {
            foreach (Transform cell in cells)
                if (cell != null) prefabSource.ReturnObject(cell);
            cells.Clear();
        }
    }

    public class LoopVerticalScrollRect : LoopScrollRect { }

    public class LoopHorizontalScrollRect : LoopScrollRect { }
}
