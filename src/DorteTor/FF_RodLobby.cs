using UnityEngine;

namespace DorteTor
{
	/// <summary>
	/// The rod resting on the lobby boat with a glass of wine beside it.
	/// </summary>
	public class FF_RodLobby : MonoBehaviour
	{
		[SerializeField] private GameObject wineGlass;

		public void Init(LobbyViewController _lobby)
		{
			SetActiveWineGlass(true);
		}

		public void SetActiveWineGlass(bool _isActive)
		{
			wineGlass.SetActive(_isActive);
		}
	}
}
