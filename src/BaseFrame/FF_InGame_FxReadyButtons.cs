using System.Collections;
using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// The effect that brings in the ready buttons at the end of the opening scene; when it has
	/// played, the screen goes to the cast ready state.
	/// </summary>
	public class FF_InGame_FxReadyButtons : MonoBehaviour
	{
		private const float PLAY_TIME = 1f;

		private FF_InGame_Ui inGame;

		public void Init(FF_InGame_Ui _inGame)
		{
			inGame = _inGame;
		}

		public void SetActive(bool _isActive)
		{
			StopAllCoroutines();
			gameObject.SetActive(_isActive);
			if (_isActive)
			{
				StartCoroutine(CoPlay());
			}
		}

		private IEnumerator CoPlay()
		{
			yield return new WaitForSeconds(PLAY_TIME);
			inGame.StartCastReady();
		}
	}
}
