using System;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace DorteTor
{
	/// <summary>
	/// The language choice of the option popup: one toggle for each language of
	/// BF_Define.aLanguage, the chosen one on and its name shown. OK sets the chosen language and
	/// calls the option popup back (did_ok) so it shows the new language.
	/// </summary>
	public class Popup_Language : PopupViewController
	{
		[SerializeField] private OptionViewModel _optionVm;
		[SerializeField] private Toggle[] _languageToggles;
		[SerializeField] private Text _textSelectLanguage;

		private Action m_didOk;
		private int _selectLanguage;

		public override void Show(Parameters parameters)
		{
			base.Show(parameters);
			m_didOk = parameters.GetValueOrDefault<Action>("did_ok", null, true);
			OnBtnSelectLanguage(BF_Singleton_MonoBehaviour<BF_App>.Instance.language);
		}

		/// <summary>
		/// _language is an index of BF_Define.aLanguage.
		/// </summary>
		public void OnBtnSelectLanguage(int _language)
		{
			if (_language < 0 || BF_Define.aLanguage.Length <= _language)
				return;

			_selectLanguage = _language;
			for (int i = 0; i < _languageToggles.Length; i++)
				_languageToggles[i].isOn = i == _selectLanguage;
			_textSelectLanguage.text = BF_Define.aLanguage[_selectLanguage].ToString();
		}

		public void OnBtnOk()
		{
			BF_Sound.Instance.PlayUiButtonSound();
			if (_selectLanguage != BF_Singleton_MonoBehaviour<BF_App>.Instance.language)
			{
				_optionVm.SetLanguage(_selectLanguage);
				m_didOk.CallSafe();
			}
			FlowNavigationHelper.Pop(this);
		}

		public void OnBtnClose()
		{
			BF_Sound.Instance.PlayUiButtonSound();
			FlowNavigationHelper.Pop(this);
		}
	}
}
