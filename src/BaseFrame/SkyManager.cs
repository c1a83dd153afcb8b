using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// The sky over the sea: the lobby's or the fishing screen's, hidden while a page covers the
	/// scene.
	/// </summary>
	public class SkyManager : BF_Singleton_MonoBehaviour<SkyManager>
	{
		[SerializeField] private GameObject lobbySky;
		[SerializeField] private GameObject inGameSky;

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}

		public void SetSkyForLobby()
		{
			lobbySky.SetActive(true);
			inGameSky.SetActive(false);
		}

		public void SetSkyForInGame()
		{
			lobbySky.SetActive(false);
			inGameSky.SetActive(true);
		}
	}
}
