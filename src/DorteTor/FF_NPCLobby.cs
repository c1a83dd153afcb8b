using BaseFrame;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace DorteTor
{
	/// <summary>
	/// A partner standing in the lobby. It shows the partner's character; a tap on it makes it react
	/// and tells the lobby, which opens the partner menu over its head (npcHeadDummy).
	/// </summary>
	public class FF_NPCLobby : MonoBehaviour
	{
		public Transform npcHeadDummy;

		[HideInInspector]
		public PartnerDesc partnerInfo;

		private LobbyViewController lobby;
		private int npcArrIndex;
		private CharacterSystem character;
		private Animator animator;

		public void Init(LobbyViewController _lobby, PartnerDesc _partnerInfo, int _npcArrIndex)
		{
			lobby = _lobby;
			RelaseCharacter();
			RefreshInfo(_partnerInfo, _npcArrIndex);
			character = CharacterManager.Instance.GetCharaterAncherTrans(partnerInfo.PartnerIndex);
			character.transform.SetParentLocalReset(transform);
			animator = character.BaseObject.GetComponent<Animator>();
			QuickTap tap = character.BaseObject.gameObject.AddOrGetComponent<QuickTap>();
			tap.onTap = new QuickTap.OnTap();
			tap.onTap.AddListener(_gesture => OnBtnNpc());
			InitNpcAniPlay();
		}

		public void RefreshInfo(PartnerDesc _partnerInfo, int _npcArrIndex)
		{
			partnerInfo = _partnerInfo;
			npcArrIndex = _npcArrIndex;
		}

		public void InitNpcAniPlay()
		{
			NpcAniPlay(BF_Enum.eNpcAniValue.stand_basic_loop);
		}

		private void NpcAniPlay(BF_Enum.eNpcAniValue _value)
		{
			if (animator != null)
			{
				animator.Play(_value.ToString());
			}
		}

		public void OnBtnNpc()
		{
			NpcAniPlay(BF_Enum.eNpcAniValue.look_start);
			lobby.OnBtnNpc(npcArrIndex);
		}

		/// <summary>
		/// After this partner became the selected one, the lobby moves its mark here.
		/// </summary>
		public void SetSelectedPartner()
		{
			NpcAniPlay(BF_Enum.eNpcAniValue.joy01);
			lobby.SetPartnerSelectedMark(true);
		}

		public void RelaseCharacter()
		{
			if (character != null)
			{
				CharacterManager.Instance.ReturnCharacter(character);
				character = null;
				animator = null;
			}
		}
	}
}
