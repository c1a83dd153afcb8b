using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// The lure at the end of the line; it keeps how far it was cast.
	/// </summary>
	public class FF_RodLure : MonoBehaviour
	{
		[HideInInspector]
		public float castingDistance;
	}
}
