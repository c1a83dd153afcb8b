using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// Water splashed onto the camera when a fish leaps out or struggles on deck; it clears after
	/// SPLASH_TIME.
	/// </summary>
	public class WaterSplashOnCamera : MonoBehaviour
	{
		private const float SPLASH_TIME = 1f;

		[SerializeField] private GameObject splashObj;

		public void ActiveSplash()
		{
			splashObj.SetActive(true);
			CancelInvoke("HideSplash");
			Invoke("HideSplash", SPLASH_TIME);
		}

		private void HideSplash()
		{
			splashObj.SetActive(false);
		}
	}
}
