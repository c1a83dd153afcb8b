/*
 * SetPartnerSkill reads the selected partner's status into two arrays indexed by ability type: its
 * own value and its extra (cheer) value. It also records whether the partner's active skill is
 * unlocked. Other code reads these values through GetBaseAbility and GetBuffAbility. The fever and
 * ready state are passed on to activeSkillInfo, which decides when its button can be pressed. The
 * buff icons are filled from the view model's sprite list.
 */
using DorteTor;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

namespace BaseFrame
{
	/// <summary>
	/// The selected partner on the fishing screen: the abilities it adds to the player's (its own at
	/// its level and its cheer's bonus), the icons of the buffs working now and its active skill.
	/// </summary>
	public class FF_InGame_PartnerInfo : MonoBehaviour
	{
		public FF_InGame_PartnerActiveSkillInfo activeSkillInfo;

		[SerializeField] private GameObject partnerBuffParent;
		[SerializeField] private AtlasImage[] partnerBuffImages;

		/// <summary>
		/// Sized by eAbilityType.End, so every status type must fall below End.
		/// </summary>
		private float[] baseAbility = new float[(int)BF_Enum.eAbilityType.End];
		private float[] buffAbility = new float[(int)BF_Enum.eAbilityType.End];
		private bool isActiveSkillUnlocked;

		public void Init(FF_InGame_Ui _inGame)
		{
			activeSkillInfo.Init(_inGame);
			SetPartnerSkill();
		}

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}

		public void SetPartnerSkill()
		{
			// Cleared first so that an ability the newly selected partner lacks reads 0 instead of
			// the previous partner's value.
			System.Array.Clear(baseAbility, 0, baseAbility.Length);
			System.Array.Clear(buffAbility, 0, buffAbility.Length);
			PartnerStatusInfo[] status = GameIoc.PartnerViewModel.GetStatus(PartnerStatusFilter.SelectedPartner, false);
			for (int i = 0; i < status.Length; i++)
			{
				// If a type appears twice in the status list, the last entry wins.
				baseAbility[(int)status[i].Type] = status[i].Value;
				buffAbility[(int)status[i].Type] = status[i].ExtraValue;
			}

			isActiveSkillUnlocked = GameIoc.PartnerViewModel.GetPartnerSkill().Active.Unlocked;
		}

		public float GetBaseAbility(BF_Enum.eAbilityType _abilityType)
		{
			return baseAbility[(int)_abilityType];
		}

		public float GetBuffAbility(BF_Enum.eAbilityType _abilityType)
		{
			return buffAbility[(int)_abilityType];
		}

		public void SetReadyPartnerActiveSkill(bool _isActive, bool _enablePress)
		{
			// The button shows only when asked and the skill is unlocked; its interactable flag is
			// stored either way, and a press also needs a full fever gauge.
			activeSkillInfo.SetActive(_isActive && isActiveSkillUnlocked);
			activeSkillInfo.SetInteractableActiveSkillButton(_enablePress);
		}

		public void CheckActiveSkillForFever(float _feverValue)
		{
			activeSkillInfo.SetFever(_feverValue);
		}

		public void SetActivePartnerBuffParent(bool _isActive)
		{
			partnerBuffParent.SetActive(_isActive);
		}

		public void SetPartnerBuffImage()
		{
			List<UniRx.Tuple<SpriteAtlas, string>> buffs = GameIoc.PartnerViewModel.GetBuffSpriteIdList();
			for (int i = 0; i < partnerBuffImages.Length; i++)
			{
				// Slots past the buff count are hidden; buffs beyond the number of slots are not
				// drawn.
				bool isShow = i < buffs.Count;
				partnerBuffImages[i].gameObject.SetActive(isShow);
				if (isShow)
				{
					partnerBuffImages[i].atlas = buffs[i].Item1;
					partnerBuffImages[i].spriteName = buffs[i].Item2;
				}
			}
		}
	}
}
