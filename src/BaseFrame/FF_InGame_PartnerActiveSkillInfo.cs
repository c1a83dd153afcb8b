using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// The partner's active skill button. Its gauge fills with the fever; when full, and while the
	/// fight allows it, a press calls the partner's brake on the fish (the runaway event). A used
	/// skill waits for the gauge to fill again.
	/// </summary>
	public class FF_InGame_PartnerActiveSkillInfo : MonoBehaviour
	{
		[SerializeField] private Button buttonActiveSkill;
		[SerializeField] private Image feverGauge;

		private FF_InGame_Ui inGame;
		private bool isFeverFull;
		private bool isUsed;
		private bool isInteractable = true;

		public void Init(FF_InGame_Ui _inGame)
		{
			inGame = _inGame;
			buttonActiveSkill.onClick.RemoveListener(OnBtnActiveSkill);
			buttonActiveSkill.onClick.AddListener(OnBtnActiveSkill);
			SetFever(0f);
		}

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}

		public void SetFever(float _feverValue)
		{
			feverGauge.fillAmount = _feverValue / BF_Define.MAX_FEVER;
			isFeverFull = BF_Define.MAX_FEVER <= _feverValue;
			if (!isFeverFull)
			{
				isUsed = false;
			}

			Refresh();
		}

		public void SetInteractableActiveSkillButton(bool _isInteractable)
		{
			isInteractable = _isInteractable;
			Refresh();
		}

		private void Refresh()
		{
			buttonActiveSkill.interactable = isInteractable && isFeverFull && !isUsed;
		}

		private void OnBtnActiveSkill()
		{
			if (!inGame.IsGameStatus(eInGameStatus.Fighting) || inGame.GetFightingEvent() != eFightingEvent.None || inGame.fish.IsDie())
			{
				return;
			}

			isUsed = true;
			Refresh();
			inGame.SetFightingEvent(eFightingEvent.RunAway_warning);
		}
	}
}
