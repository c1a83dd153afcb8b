using System.Collections;
using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// The strike notice. It shows while the strike plays in slow motion and, a moment later in real
	/// time, hides and starts the fight.
	/// </summary>
	public class FF_InGameNotice_Strike : MonoBehaviour
	{
		private const float SHOW_TIME = 1f;

		protected FF_InGame_Ui inGame;

		public void Init(FF_InGame_Ui _inGame)
		{
			inGame = _inGame;
			StopAllCoroutines();
			gameObject.SetActive(false);
		}

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
			if (_isActive)
			{
				StartCoroutine(CoHide());
			}
		}

		private IEnumerator CoHide()
		{
			yield return new WaitForSecondsRealtime(SHOW_TIME);
			gameObject.SetActive(false);
			OnHidden();
		}

		protected virtual void OnHidden()
		{
			inGame.SetFightingStatus();
		}
	}
}
