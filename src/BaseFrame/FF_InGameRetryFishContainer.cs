using DorteTor;
using DorteTor.Data;
using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// Holds the escaped fish, swimming, in the retry offer of a failed stage, until the offer is
	/// taken or given up.
	/// </summary>
	public class FF_InGameRetryFishContainer : MonoBehaviour
	{
		private Transform fishTransform;

		public void Init(FF_InGame_Ui _inGame)
		{
			DestroyFish();
		}

		public void SetRetryFish()
		{
			DestroyFish();
			tb_FishEx tbFish = BF_Singleton<BF_DataManager>.Instance.fishData.GetTbFish();
			fishTransform = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnFish(tbFish.Index, true);
			fishTransform.SetParentLocalReset(transform);
			FF_FishAni fishAni = fishTransform.gameObject.AddOrGetComponent<FF_FishAni>();
			fishAni.SetFishAni(tbFish.FishType);
			fishAni.PlayAni(eFishAni.f_swim);
		}

		public void DestroyFish()
		{
			if (fishTransform != null)
			{
				BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Fish, fishTransform);
				fishTransform = null;
			}
		}
	}
}
