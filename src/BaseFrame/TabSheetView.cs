using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// The sheet that a tab of a TabViewController shows.
    /// </summary>
    public class TabSheetView : MonoBehaviour
    {
    }
}
