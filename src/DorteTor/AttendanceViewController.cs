using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace DorteTor
{
	/// <summary>
	/// The attendance popup: the calendar of the attendance days. The lobby waits on WaitForRun,
	/// which ends when the popup closes.
	/// </summary>
	public class AttendanceViewController : PopupViewController
	{
		[SerializeField] private AttendanceEventViewController _attendanceEventVc;
		[SerializeField] private Button _closeButton;

		private void Awake()
		{
			_closeButton.onClick.AddListener(OnBtnClose);
		}

		public override void Show(Parameters parameters)
		{
			base.Show(parameters);
			_attendanceEventVc.Set();
		}

		public void OnBtnClose()
		{
			BF_Sound.Instance.PlayUiButtonSound();
			FlowNavigationHelper.Pop(this);
		}
	}
}
