using UnityEngine;
using BaseFrame;

namespace DorteTor
{
	/// <summary>
	/// The customer support popup of the option popup: it opens the support page in the browser.
	/// </summary>
	public class Popup_Cs : PopupViewController
	{
		[SerializeField] private OptionViewModel _optionVm;

		public void OnBtnSupport()
		{
			BF_Sound.Instance.PlayUiButtonSound();
			_optionVm.VelrovoCsUrl();
			FlowNavigationHelper.Pop(this);
		}

		public void OnBtnClose()
		{
			BF_Sound.Instance.PlayUiButtonSound();
			FlowNavigationHelper.Pop(this);
		}
	}
}
