// Stand-in for the Unity engine: UnityEngine.UI.GridLayoutGroup, as far as the game uses it: the
// cell size and the column count it is given. Nothing is drawn, so no child is moved.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        /// <summary>每格大小</summary>
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        /// <summary>每行格数 (the fixed column count)</summary>
        public int constraintCount { get; set; } = 2;
    }
}
