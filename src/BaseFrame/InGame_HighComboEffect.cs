using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// The high combo effect: it shows the combo count once it reaches highComboCount. Turning it off
	/// with _isInit forgets the count; turning it off without only hides it until it is turned on.
	/// </summary>
	public class InGame_HighComboEffect : MonoBehaviour
	{
		[SerializeField] private GameObject effectObj;
		[SerializeField] private Text textCombo;
		[SerializeField] private int highComboCount = 10;

		private bool isHidden;
		private int comboCount;

		public void SetActive(bool _isActive, bool _isInit)
		{
			if (_isInit)
			{
				comboCount = 0;
				isHidden = false;
			}
			else
			{
				isHidden = !_isActive;
			}

			Refresh();
		}

		public void SetCombo(int _comboCount)
		{
			comboCount = _comboCount;
			Refresh();
		}

		private void Refresh()
		{
			bool isShow = !isHidden && highComboCount <= comboCount;
			effectObj.SetActive(isShow);
			if (isShow)
			{
				textCombo.text = comboCount.ToString();
			}
		}
	}
}
