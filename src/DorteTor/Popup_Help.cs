using BaseFrame;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
	/// <summary>
	/// The help popup of the lobby menu: it shows the help text (Popup_Help_Info) and closes.
	/// </summary>
	public class Popup_Help : PopupViewController
	{
		[SerializeField] private Text _helpText;

		public override void Show(Parameters parameters)
		{
			base.Show(parameters);
			_helpText.text = BF_Localization.Instance.GetText("Popup_Help_Info", eTextCategory.Popup);
		}

		public void OnBtnClose()
		{
			BF_Sound.Instance.PlayUiButtonSound();
			FlowNavigationHelper.Pop(this);
		}
	}
}
