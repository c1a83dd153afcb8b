using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// Shows for a moment how well the cast went: the share of the gauge the pin had reached.
	/// </summary>
	public class FF_InGameNotice_CastResult : MonoBehaviour
	{
		private const float SHOW_TIME = 1f;

		[SerializeField] private Text textResult;

		public void Init()
		{
			CancelInvoke("Hide");
			gameObject.SetActive(false);
		}

		public void Open(float _castRate)
		{
			textResult.text = string.Format("{0}%", Mathf.RoundToInt(_castRate * 100f));
			gameObject.SetActive(true);
			CancelInvoke("Hide");
			Invoke("Hide", SHOW_TIME);
		}

		private void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
