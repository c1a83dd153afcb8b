/*
 * Popup that runs an optional did_ok callback and pops when OK is pressed; the back key can't
 * close it because IsCloseableAsBackKey returns false.
 */
using BaseFrame;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
	public class Popup_LandingReward_Effect : PopupViewController
	{
		System.Action m_didOk = null;

		public override void Show(Parameters parameters)
		{
			base.Show(parameters);

			m_didOk = parameters.GetValueOrDefault<System.Action>("did_ok", null, true);

		}

		#region Btn event & etc

		public void OnBtnOk()
		{
			m_didOk.CallSafe();
			FlowNavigationHelper.Pop(this);
		}

		public override bool IsCloseableAsBackKey()
		{
			return false;
		}
		#endregion
	}
}
