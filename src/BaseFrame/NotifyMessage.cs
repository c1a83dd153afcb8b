/*
 * CheckMasterCupNotify fills the banner from a localized format with the running cup's name and
 * shows it. Hide, scheduled with Invoke, turns it off after _showTime seconds.
 */
using DorteTor;
using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// Banner over the pages. CheckMasterCupNotify shows the running master cup once per schedule.
	/// </summary>
	public class NotifyMessage : MonoBehaviour
	{
		[SerializeField] private GameObject _messageObj;
		[SerializeField] private Text _messageText;
		[SerializeField] private float _showTime = 3f;

		/// <summary>
		/// -1 means no cup notified yet; a cup whose Idx matches is skipped.
		/// </summary>
		private int _notifiedMasterCupIdx = -1;

		public void CheckMasterCupNotify()
		{
			MasterCupScheduleDesc nowMasterCup = GameIoc.MasterCupViewModel.GetNowMasterCupDesc();
			if (nowMasterCup == null || nowMasterCup.Idx == _notifiedMasterCupIdx)
				return;

			_notifiedMasterCupIdx = nowMasterCup.Idx;
			string format = BF_Singleton<BF_Localization>.Instance.GetText("MasterCup_Notify_Open", eTextCategory.MasterCup);
			_messageText.text = string.Format(format, nowMasterCup.MasterCups != null ? nowMasterCup.MasterCups.MasterCupName : string.Empty);
			_messageObj.SetActive(true);
			// Cancels a pending Hide so the new banner gets its full time.
			CancelInvoke("Hide");
			Invoke("Hide", _showTime);
		}

		private void Hide()
		{
			_messageObj.SetActive(false);
		}
	}
}
