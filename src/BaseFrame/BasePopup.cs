/*
 * Shows a modal notice with up to two buttons, fills its texts and hands the user's choice back
 * through callbacks. One of the Open overloads must run first: the shared Open records the button
 * layout, the back-key lock and the OK callback, then shows the popup. BtnOk and BtnCancel each
 * report a result code to WaitForRun, run the stored callback, reset the custom OK label and the
 * cancel callback, and pop the popup. OnBackKey sends the back key down one of these two paths
 * unless the lock is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	public class BasePopup : DorteTor.PopupViewController
	{
		[SerializeField]
		private Button btnBlindCancel;
		[SerializeField]
		private Button btnBlindOk;
		[SerializeField]
		private Text textTitle;
		[SerializeField]
		private Text textInfo;
		[SerializeField]
		private Text textInfoCenter;
		[SerializeField]
		private Text textOk;
		[SerializeField]
		private Button btnCancel;
		[SerializeField]
		private Button btnOk;

		#region NonSerialized Private Variable
		private ePopupType popupType;
		private Action _didOk;
		private Action _didCancel;
		private string strTextOk;
		private bool isLockBackKey;
		#endregion NonSerialized Private Variable

		#region Public Function
		public override void OnBackKey()
		{
			if (isLockBackKey == true)
			{
				return;
			}

			// ButtonType0 has no cancel path, so the back key acts as OK there.
			if (popupType == ePopupType.ButtonType0)
			{
				BtnOk();
			}
			else
			{
				BtnCancel();
			}
		}

		public void Open(ePopupType type, string info, string title, string _textOk, Action didOk = null, bool isLockBackKey = false)
		{
			// The label set here lasts for one opening only: the shared Open uses the localized
			// default only when it is empty, and both button handlers clear it.
			strTextOk = _textOk;
			Open(type, info, title, didOk, isLockBackKey);
		}

		public void Open2did(ePopupType _type, string info, string title = "", Action didCancel = null, Action didOk = null, bool _isLockBackKey = false)
		{
			// Only this overload sets _didCancel. BtnOk and BtnCancel clear it after use.
			_didCancel = didCancel;
			Open(_type, info, title, didOk, _isLockBackKey);
		}

		public void Open(ePopupType _type, string info, string title = "", Action didOk = null, bool _isLockBackKey = false)
		{
			popupType = _type;
			isLockBackKey = _isLockBackKey;

			// All four buttons are reset before the switch, so a reused popup drops the layout of
			// its previous opening.
			btnBlindCancel.gameObject.SetActive(false);
			btnBlindOk.gameObject.SetActive(false);
			btnCancel.gameObject.SetActive(true);
			btnOk.gameObject.SetActive(true);

			bool isCenterInfo = _type == ePopupType.ButtonType0;
			textInfo.gameObject.SetActive(isCenterInfo == false);
			textInfoCenter.gameObject.SetActive(isCenterInfo);

			_didOk = didOk;

			// ButtonType0 shows only the blind OK. ButtonType1 keeps OK, plus blind OK unless the
			// back key is locked. ButtonType2 keeps OK and cancel, plus blind cancel unless
			// locked.
			switch (_type)
			{
				case ePopupType.ButtonType0:
					btnCancel.gameObject.SetActive(false);
					btnOk.gameObject.SetActive(false);
					btnBlindOk.gameObject.SetActive(true);
					break;
				case ePopupType.ButtonType1:
					btnCancel.gameObject.SetActive(false);
					btnBlindOk.gameObject.SetActive(_isLockBackKey == false);
					break;
				case ePopupType.ButtonType2:
					btnBlindCancel.gameObject.SetActive(_isLockBackKey == false);
					break;
			}

			textInfo.text = info;
			textInfoCenter.text = info;
			// A popup opened without a title shows the general notice title.
			textTitle.text = UnityExtension.IsNullOrEmpty(title) ? BF_Singleton<BF_Localization>.Instance.GetText("Common_Notify", eTextCategory.Common) : title;

			if (UnityExtension.IsNullOrEmpty(strTextOk) == true)
			{
				strTextOk = BF_Singleton<BF_Localization>.Instance.GetText("Common_Ok", eTextCategory.Common);
			}
			textOk.text = strTextOk;

			// The parameters are spawned just for Show and despawned as soon as it returns.
			Parameters parameters = DorteTor.FlowNavigationHelper.SpawnParam();
			Show(parameters);
			DorteTor.FlowNavigationHelper.DespawnParam(parameters);
		}

		public void BtnCancel()
		{
			// Cancel reports 1 and OK reports 0 to whatever waits on WaitForRun.
			WaitForRun.SetReturnValue(1);
			UnityExtension.CallSafe(_didCancel);

			_didCancel = null;

			strTextOk = string.Empty;
			DorteTor.FlowNavigationHelper.Pop(this);
		}

		public void BtnOk()
		{
			WaitForRun.SetReturnValue(0);
			UnityExtension.CallSafe(_didOk);

			// _didOk is left in place here; the next Open overwrites it.
			_didCancel = null;
			strTextOk = string.Empty;
			DorteTor.FlowNavigationHelper.Pop(this);
		}
		#endregion Public Function
	}
}
