// Stand-in for the Unity engine's UI: layout (GridLayoutGroup values, LayoutRebuilder, LayoutUtility). Nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Constraint constraint { get; set; } = Constraint.Flexible;
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }

    public static class LayoutUtility
    {
        public static float GetPreferredHeight(RectTransform rect) => rect.rect.height;
    }
}
