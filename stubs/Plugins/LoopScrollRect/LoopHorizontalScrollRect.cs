// Stand-in for LoopScrollRect's horizontal kind (UnityEngine.UI): cells side by side along x, added at the
// right end and at the left start as LoopScrollRect asks.
namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Loop Horizontal Scroll Rect", 50)]
    [DisallowMultipleComponent]
    public class LoopHorizontalScrollRect : LoopScrollRect
    {
        /// <summary>
        /// Without a grid layout this stub measures a cell by its rect width, unlike
        /// LoopScrollRect, which uses the cell's preferred width from LayoutUtility; spacing here
        /// also stays zero unless something sets it.
        /// </summary>
        protected override float GetSize(RectTransform item)
        {
            float size = contentSpacing;
            if (m_GridLayout != null) size += m_GridLayout.cellSize.x;
            else size += item.rect.width;
            return size;
        }

        protected override float GetDimension(Vector2 vector) => vector.x;

        protected override Vector2 GetVector(float value) => new Vector2(value, 0);

        protected override void Awake()
        {
            base.Awake();
            directionSign = 1;
            if (m_GridLayout != null && m_GridLayout.constraint != GridLayoutGroup.Constraint.FixedRowCount)
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            if (viewBounds.max.x > contentBounds.max.x - 1)
            {
                float size = NewItemAtEnd();
                if (size > 0)
                {
                    if (threshold < size) threshold = size * 1.1f;
                    changed = true;
                }
            }
            else if (viewBounds.max.x < contentBounds.max.x - threshold)
            {
                if (DeleteItemAtEnd() > 0) changed = true;
            }
            if (viewBounds.min.x < contentBounds.min.x + 1)
            {
                float size = NewItemAtStart();
                if (size > 0)
                {
                    if (threshold < size) threshold = size * 1.1f;
                    changed = true;
                }
            }
            else if (viewBounds.min.x > contentBounds.min.x + threshold)
            {
                if (DeleteItemAtStart() > 0) changed = true;
            }
            return changed;
        }
    }
}
