/*
 * Awake wires the toggle and close listeners once, and each Show then reloads the toggles from the
 * saved settings. While Show writes those values the _isSetting flag is up, so the listeners it
 * triggers neither save nor play a sound. After that, each change the player makes goes to
 * OptionViewModel as 1 or 0 under the names "SetMusic", "SetSound", "SetPush" and "SetVibration".
 * The unit toggle goes through SetDistanceUnit instead. Closing pops the popup through
 * FlowNavigationHelper.
 */
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace DorteTor
{
	/// <summary>
	/// The option popup. Its toggles (music, sound, push, vibration) start from the saved settings
	/// and save through OptionViewModel; its buttons are passed to OptionViewModel by name
	/// (Button_Language, Button_Cs, Button_Google, ...). SetFlatformInfo shows the language and
	/// the account the game is linked to.
	/// </summary>
	public class OptionViewController : PopupViewController
	{
		[SerializeField] private OptionViewModel _optionVm;
		[SerializeField] private Toggle _toggleMusic;
		[SerializeField] private Toggle _toggleSound;
		[SerializeField] private Toggle _togglePush;
		[SerializeField] private Toggle _toggleVibration;
		[SerializeField] private Toggle _toggleUnitMeter;
		[SerializeField] private Text _textLanguage;
		[SerializeField] private Text _textPlatform;
		[SerializeField] private Text _textUserId;
		[SerializeField] private Button _closeButton;

		/// <summary>
		/// True only while Show copies the saved values into the toggles, so OnToggle and
		/// OnToggleUnitMeter return at once instead of writing them back.
		/// </summary>
		private bool _isSetting;

		private void Awake()
		{
			_toggleMusic.onValueChanged.AddListener(isOn => OnToggle("SetMusic", isOn));
			_toggleSound.onValueChanged.AddListener(isOn => OnToggle("SetSound", isOn));
			_togglePush.onValueChanged.AddListener(isOn => OnToggle("SetPush", isOn));
			_toggleVibration.onValueChanged.AddListener(isOn => OnToggle("SetVibration", isOn));
			_toggleUnitMeter.onValueChanged.AddListener(OnToggleUnitMeter);
			_closeButton.onClick.AddListener(OnBtnClose);
		}

		public override void Show(Parameters parameters)
		{
			base.Show(parameters);

			_isSetting = true;
			// A saved value of 0 turns the toggle off, and any other value turns it on.
			_toggleMusic.isOn = _optionVm.TapButtonDefault("SetMusic") != 0;
			_toggleSound.isOn = _optionVm.TapButtonDefault("SetSound") != 0;
			_togglePush.isOn = _optionVm.TapButtonDefault("SetPush") != 0;
			_toggleVibration.isOn = _optionVm.TapButtonDefault("SetVibration") != 0;
			// The toggle is on for every unit but ft; OnToggleUnitMeter maps on back to meter and
			// off to ft.
			_toggleUnitMeter.isOn = BF_Singleton<BF_DataManager>.Instance.distanceUnitType != BF_Enum.eUnitType.ft;
			_isSetting = false;

			SetFlatformInfo();
		}

		/// <summary>
		/// _name is the button's name as OptionViewModel.ButtonEvent knows it, e.g.
		/// "Button_Language".
		/// </summary>
		public void OnBtnOption(string _name)
		{
			BF_Sound.Instance.PlayUiButtonSound();
			_optionVm.ButtonEvent(this, _name);
		}

		public void OnBtnClose()
		{
			BF_Sound.Instance.PlayUiButtonSound();
			FlowNavigationHelper.Pop(this);
		}

		public void SetFlatformInfo()
		{
			int language = BF_Singleton_MonoBehaviour<BF_App>.Instance.language;
			// The saved language is used directly as an index into BF_Define.aLanguage, so it must
			// lie within that array.
			_textLanguage.text = BF_Define.aLanguage[language].ToString();

			PlatformService.GameAccount account = MonoBehaviourSingleton<PlatformService>.Instance.Game;
			_textPlatform.text = account.PlatformTag;
			_textUserId.text = account.PlayerId;
		}

		private void OnToggle(string _name, bool _isOn)
		{
			if (_isSetting)
				return;

			// The state is saved as 1 for on and 0 for off, the values Show reads back.
			_optionVm.TapButtonEvent(_name, _isOn ? 1 : 0);
		}

		/// <summary>
		/// Unlike the other toggles, this one plays the button sound itself.
		/// </summary>
		private void OnToggleUnitMeter(bool _isOn)
		{
			if (_isSetting)
				return;

			BF_Sound.Instance.PlayUiButtonSound();
			_optionVm.SetDistanceUnit(_isOn ? BF_Enum.eUnitType.meter : BF_Enum.eUnitType.ft);
		}
	}
}
