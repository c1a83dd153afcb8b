using UnityEngine;

namespace BaseFrame
{
    /// <summary>
    /// The notice object of the UI root that shows a completed mission.
    /// </summary>
    public class NotifyCompleteMissionObj : MonoBehaviour
    {
    }
}
