using BaseFrame;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
	/// <summary>
	/// The menu over a touched partner in the lobby: its name and level, and a button that makes it
	/// the partner who fishes with the player.
	/// </summary>
	public class Lobby_PartnerMenu : MonoBehaviour
	{
		[SerializeField] private Text textName;
		[SerializeField] private Text textLevel;

		private FF_NPCLobby npc;

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}

		public void SetData(FF_NPCLobby _npc)
		{
			npc = _npc;
			PartnerDesc partner = npc.partnerInfo;
			string nickName = partner.NickName;
			if (string.IsNullOrEmpty(nickName))
			{
				nickName = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("PartnerName_{0}", partner.PartnerIndex), eTextCategory.Partner);
			}

			textName.text = nickName;
			textLevel.text = string.Format(BF_Singleton<BF_Localization>.Instance.GetText("OnlyEn_Lv_X", eTextCategory.OnlyEn), partner.Level);
		}

		public void OnBtnSelect()
		{
			BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
			FF_NPCLobby selectNpc = npc;
			GameIoc.PartnerViewModel.RequestPartnerChange(selectNpc.partnerInfo.PartnerIndex).OnSuccessContinueWith(selectNpc.SetSelectedPartner);
		}
	}
}
