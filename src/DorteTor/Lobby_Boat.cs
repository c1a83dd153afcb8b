using UnityEngine;

namespace DorteTor
{
	/// <summary>
	/// The boat in the lobby; the lobby hides it while the partner page covers the screen.
	/// </summary>
	public class Lobby_Boat : MonoBehaviour
	{
		public void Init(LobbyViewController _lobby)
		{
			SetActive(true);
		}

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}
	}
}
