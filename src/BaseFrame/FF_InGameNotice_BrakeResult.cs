using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// Shows the brake result (Perfect, Good or Miss) for a moment after the partner's arrow hits.
	/// </summary>
	public class FF_InGameNotice_BrakeResult : MonoBehaviour
	{
		private const float SHOW_TIME = 1f;

		[SerializeField] private GameObject perfectObj;
		[SerializeField] private GameObject goodObj;
		[SerializeField] private GameObject missObj;

		public void Init(FF_InGame_Ui _inGame)
		{
			CancelInvoke("Hide");
			gameObject.SetActive(false);
		}

		public void SetActive(bool _isActive, eBrakeResult _result)
		{
			CancelInvoke("Hide");
			gameObject.SetActive(_isActive);
			if (_isActive)
			{
				perfectObj.SetActive(_result == eBrakeResult.Perfect);
				goodObj.SetActive(_result == eBrakeResult.Good);
				missObj.SetActive(_result == eBrakeResult.Miss);
				Invoke("Hide", SHOW_TIME);
			}
		}

		private void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
