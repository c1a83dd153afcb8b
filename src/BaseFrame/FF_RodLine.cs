using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// The fishing line from the rod tip to its target (the lure, then the hooked fish's mouth), in
	/// the line's colours.
	/// </summary>
	public class FF_RodLine : MonoBehaviour
	{
		public string startHexColor = "#FFFFFF";
		public string endHexColor = "#FFFFFF";

		[SerializeField] private Transform rodTip;
		[SerializeField] private LineRenderer line;

		public void SetTarget(Transform _target)
		{
			line.positionCount = 2;
			line.SetPosition(0, rodTip.position);
			line.SetPosition(1, _target.position);
		}
	}
}
