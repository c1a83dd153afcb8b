using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// The touch mark shown where the reel is held.
	/// </summary>
	public class FF_InGameTouch : MonoBehaviour
	{
		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}

		public void SetPosition(Vector3 _position)
		{
			transform.position = _position;
		}
	}
}
