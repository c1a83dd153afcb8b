/*
 * In-match settings popup for music, effects, vibration and distance unit. Each toggle flips one
 * stored setting, then RefreshSettingInfo redraws every On/Off button pair from the stored values,
 * so exactly one button of each pair is visible. Show refreshes the buttons and keeps the in-game
 * UI and a callback from its parameters. Hide runs that callback after the base hide, and
 * OnBtnClose pops the popup.
 */
using BaseFrame;
using DorteTor;
using DorteTor.Service.Param;
using DorteTor.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace BaseFrame
{
    public class Popup_InGameSettingUi : PopupViewController
    {
        System.Action m_didOk;
        FF_InGame_Ui inGameUi;

        [SerializeField]
        private GameObject _vibrationObj;

        // NOTE: View에서는 각 오브젝트 연동처리에 집중한다.
        private void Awake()
        {
            InitInternalButton();
            InitInternalLabel();
            InitInternalSprite();
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            RefreshSettingInfo();

            inGameUi = parameters.GetValue<FF_InGame_Ui>("ingame_ui");
            m_didOk = parameters.GetValue<System.Action>("did_ok");
        }

        private void RefreshSettingInfo()
        {
            // Each pair is driven by one loaded boolean: the On button is active when the setting
            // is on, and the Off button takes the opposite state.
            var isBgmOn = BF_Sound.Instance.LoadBGMOnOff();
            Buttons["Button_SoundBgmOn"].gameObject.SetActive(isBgmOn);
            Buttons["Button_SoundBgmOff"].gameObject.SetActive(!isBgmOn);

            var isEffectOn = BF_Sound.Instance.LoadEffectOnOff();
            Buttons["Button_SoundEffectOn"].gameObject.SetActive(isEffectOn);
            Buttons["Button_SoundEffectOff"].gameObject.SetActive(!isEffectOn);

            // The vibration pair is refreshed only while _vibrationObj is active in the hierarchy.
            // When it is inactive, those two buttons keep their last state.
            if (_vibrationObj.activeInHierarchy)
            {
                var isVibrationOn = BF_Vibration.LoadOnOff();
                Buttons["Button_VibrationOn"].gameObject.SetActive(isVibrationOn);
                Buttons["Button_VibrationOff"].gameObject.SetActive(!isVibrationOn);
            }

            // True only for cm, so any other unit type shows the Ft button.
            var isDistanceUnitIsCm = (BF_DataManager.Instance.distanceUnitType == BF_Enum.eUnitType.cm) ? true : false;
            Buttons["Button_DistanceUnitCm"].gameObject.SetActive(isDistanceUnitIsCm);
            Buttons["Button_DistanceUnitFt"].gameObject.SetActive(!isDistanceUnitIsCm);
        }

        public void OnBtnClose()
        {
            FlowNavigationHelper.Pop(this);
        }

        public override void Hide()
        {
            base.Hide();

            // The callback runs after base.Hide, so it runs each time Hide is called, not only
            // after a setting changed.
            UnityExtension.CallSafe(m_didOk);
        }

        public void OnBtnVibration()
        {
            // Saves the inverse of the currently stored value, so every press alternates on and
            // off.
            if (BF_Vibration.LoadOnOff())
            {
                BF_Vibration.SaveOnOff(false);
            }
            else
            {
                BF_Vibration.SaveOnOff(true);
            }

            RefreshSettingInfo();
        }

        public void OnBtnSound()
        {
        }

        public void OnBtnSoundBgm()
        {
            if (BF_Sound.Instance.LoadBGMOnOff())
            {
                BF_Sound.Instance.SaveBGMOnOff(false);
            }
            else
            {
                BF_Sound.Instance.SaveBGMOnOff(true);
            }

            RefreshSettingInfo();
        }

        public void OnBtnSoundEffect()
        {
            if (BF_Sound.Instance.LoadEffectOnOff())
            {
                BF_Sound.Instance.SaveEffectOnOff(false);
            }
            else
            {
                BF_Sound.Instance.SaveEffectOnOff(true);
                // The click sound plays only after effects have just been switched on. Turning
                // them off plays nothing.
                BF_Sound.Instance.PlayUiButtonSound();
            }

            RefreshSettingInfo();
        }

        public void OnBtnSetDistanceUnitType()
        {
            // NOTE: 기존에 cm이였으면 ft로 바꾼다.
            if (BF_DataManager.Instance.distanceUnitType == BF_Enum.eUnitType.cm)
            {
                BF_DataManager.Instance.distanceUnitType = BF_Enum.eUnitType.ft;
            }
            else
            {
                BF_DataManager.Instance.distanceUnitType = BF_Enum.eUnitType.cm;
            }

            // The new unit is persisted before the buttons are redrawn.
            BF_App.Instance.SaveDistanceUnitType();

            RefreshSettingInfo();
        }
    }
}
