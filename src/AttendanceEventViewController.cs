/*
 * Fills every serialized event item in list order, giving each a one-based index (the first item
 * shows 1) and a null thumbnail.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AttendanceEventViewController : MonoBehaviour
{
    [SerializeField]
    RawImage imageEventThumbnail;

    [SerializeField]
    List<AttendanceEventScrollItemViewController> item;

    public void Set()
    {
        for (var i = 0; i < item.Count; ++i)
        {
            item[i].Set(i + 1, i + i, null);
        }
    }
}
