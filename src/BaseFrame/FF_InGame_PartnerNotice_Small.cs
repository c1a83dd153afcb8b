using DorteTor;
using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// The small partner notice: the auto skill call, which pops off by itself, or the fish-down
	/// call, which stays until it is popped off.
	/// </summary>
	public class FF_InGame_PartnerNotice_Small : MonoBehaviour
	{
		private const float AUTO_SKILL_SHOW_TIME = 2f;
		private const float POP_OFF_TIME = 0.3f;

		[SerializeField] private Text textInfo;
		[SerializeField] private Animator animator;

		public void OpenAutoSkill()
		{
			Open("InGame_PartnerNotice_AutoSkill_");
			Invoke("AniPlayPopOff", AUTO_SKILL_SHOW_TIME);
		}

		public void OpenFishDie()
		{
			Open("InGame_PartnerNotice_FishDie_");
		}

		private void Open(string _keyPrefix)
		{
			CancelInvoke();
			gameObject.SetActive(true);
			int partnerIndex = GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex;
			textInfo.text = BF_Singleton<BF_Localization>.Instance.GetText(_keyPrefix + partnerIndex, eTextCategory.InGame);
			animator.Play("popon");
		}

		public void AniPlayPopOff()
		{
			CancelInvoke();
			animator.Play("popoff");
			Invoke("Despawn", POP_OFF_TIME);
		}

		public void Despawn()
		{
			CancelInvoke();
			BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Ui, transform);
		}
	}
}
