using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// The rod shown on the inventory page with its reel display; it follows the gear put on.
	/// </summary>
	public class FF_RodContainer : MonoBehaviour
	{
		[SerializeField] private FF_ReelDistanceInfo reelDistanceInfo;

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
			if (_isActive)
			{
				RefreshAll();
			}
		}

		public void RefreshAll()
		{
			reelDistanceInfo.Refresh();
		}
	}
}
