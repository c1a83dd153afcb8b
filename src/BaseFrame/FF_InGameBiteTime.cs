using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// The wait for the bite: from StartTime the bar and the seconds count down from the longest
	/// bite wait until the fish bites (Bite_action hides it).
	/// </summary>
	public class FF_InGameBiteTime : MonoBehaviour
	{
		[SerializeField] private Image timeBar;
		[SerializeField] private Text textTime;

		private bool isCountDown;
		private float remainTime;

		public void Init(FF_InGame_Ui _inGame)
		{
			isCountDown = false;
		}

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
			if (!_isActive)
			{
				isCountDown = false;
			}
		}

		public void StartTime()
		{
			SetActive(true);
			remainTime = BF_Define.MAX_BITING_TIME;
			isCountDown = true;
			ShowTime();
		}

		private void Update()
		{
			if (!isCountDown)
			{
				return;
			}

			remainTime -= Time.deltaTime;
			if (remainTime <= 0f)
			{
				remainTime = 0f;
				isCountDown = false;
			}

			ShowTime();
		}

		private void ShowTime()
		{
			timeBar.fillAmount = remainTime / BF_Define.MAX_BITING_TIME;
			textTime.text = Mathf.CeilToInt(remainTime).ToString();
		}
	}
}
