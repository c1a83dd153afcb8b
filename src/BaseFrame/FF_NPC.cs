using DorteTor;
using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// The selected partner on the boat. It borrows the partner's character from CharacterManager and
	/// acts out the fishing: it watches the bite, cheers the fight, shoots the brake and rejoices at
	/// the catch.
	/// </summary>
	public class FF_NPC : MonoBehaviour
	{
		private CharacterSystem character;
		private Animator animator;

		public void Init(FF_InGame_Ui _inGame)
		{
			ReleaseCharacter();
			int partnerIndex = GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex;
			character = CharacterManager.Instance.GetCharaterAncherTrans(partnerIndex);
			character.transform.SetParentLocalReset(transform);
			animator = character.BaseObject.GetComponent<Animator>();
			NpcAniPlay(BF_Enum.eNpcAniValue.stand_basic_loop);
		}

		public void ReleaseCharacter()
		{
			if (character != null)
			{
				CharacterManager.Instance.ReturnCharacter(character);
				character = null;
			}
		}

		public void NpcAniPlay(BF_Enum.eNpcAniValue _value)
		{
			if (animator != null)
			{
				animator.Play(_value.ToString());
			}
		}

		public void SetStatus(eInGameStatus _status)
		{
			switch (_status)
			{
				case eInGameStatus.Cast_ready:
					NpcAniPlay(BF_Enum.eNpcAniValue.stand_basic_loop);
					break;
				case eInGameStatus.Bite_action:
					NpcAniPlay(BF_Enum.eNpcAniValue.look_start);
					break;
				case eInGameStatus.Biting:
				case eInGameStatus.Predation:
					NpcAniPlay(BF_Enum.eNpcAniValue.look_loop);
					break;
				case eInGameStatus.Fighting:
					NpcAniPlay(BF_Enum.eNpcAniValue.cheer_fighting);
					break;
				case eInGameStatus.Landing:
					NpcAniPlay(BF_Enum.eNpcAniValue.joy01);
					break;
				case eInGameStatus.Fail:
					NpcAniPlay(BF_Enum.eNpcAniValue.stand_basic_loop);
					break;
			}
		}

		public void SetFightingEvent(eFightingEvent _event)
		{
			switch (_event)
			{
				case eFightingEvent.RunAway_brake_npcAni:
					NpcAniPlay(BF_Enum.eNpcAniValue.cheer_heartgun);
					break;
				case eFightingEvent.RunAway_end:
				case eFightingEvent.Fever_end:
					NpcAniPlay(BF_Enum.eNpcAniValue.cheer_fighting);
					break;
			}
		}

		/// <summary>
		/// A touch on the landed fish makes the partner cheer with a hand heart.
		/// </summary>
		public void SetNpcAniValueFromeFishTouch()
		{
			NpcAniPlay(BF_Enum.eNpcAniValue.cheer_handheart);
		}
	}
}
