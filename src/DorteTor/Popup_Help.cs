using BaseFrame;

namespace DorteTor
{
	/// <summary>
	/// The help popup of the lobby menu; its text is in the prefab.
	/// </summary>
	public class Popup_Help : PopupViewController
	{
		public void OnBtnClose()
		{
			BF_Sound.Instance.PlayUiButtonSound();
			FlowNavigationHelper.Pop(this);
		}
	}
}
