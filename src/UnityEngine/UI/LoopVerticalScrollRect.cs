/*
 * Vertical form of LoopScrollRect: it measures items by height, maps the scroll axis to y, and
 * adds or removes items at both ends of the content as the viewport passes its edges. Awake sets
 * directionSign to -1 and logs an error for a GridLayoutGroup whose constraint is not a fixed
 * column count.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Loop Vertical Scroll Rect", 51)]
    [DisallowMultipleComponent]
    public class LoopVerticalScrollRect : LoopScrollRect
    {
        protected override float GetSize(RectTransform item)
        {
            // Item size is the spacing plus the grid cell height, or the item's preferred height
            // when there is no grid; e.g. spacing 10 and cell 80 give 90.
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.y;
            }
            else
            {
                size += LayoutUtility.GetPreferredHeight(item);
            }
            return size;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.y;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(0, value);
        }

        protected override void Awake()
        {
            base.Awake();

            directionSign = -1;
            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
            {
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            // The 1-unit tolerance starts adding an item before the view fully reaches the
            // content's bottom edge.
            if (viewBounds.min.y < contentBounds.min.y + 1)
            {
                // grow content to bottom
                float size = NewItemAtEnd();
                if (size > 0)
                {
                    // adjust threshold to prevent contineous delete & recreate
                    if (threshold < size)
                    {
                        // For example, a 90-unit item raises threshold to 99, so an item is
                        // removed only once the view is more than 99 units past that edge.
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            }
            else if (viewBounds.min.y > contentBounds.min.y + threshold)
            {
                // shrink content from bottom
                float size = DeleteItemAtEnd();
                if (size > 0)
                {
                    changed = true;
                }
            }
            // Top and bottom are checked independently, so one call may change both ends, and the
            // result reports whether any item was added or removed.
            if (viewBounds.max.y > contentBounds.max.y - 1)
            {
                // grow content to top
                float size = NewItemAtStart();
                if (size > 0)
                {
                    // adjust threshold to prevent contineous delete & recreate
                    if (threshold < size)
                    {
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            }
            else if (viewBounds.max.y < contentBounds.max.y - threshold)
            {
                // shrink content from top
                float size = DeleteItemAtStart();
                if (size > 0)
                {
                    changed = true;
                }
            }
            return changed;
        }
    }
}
