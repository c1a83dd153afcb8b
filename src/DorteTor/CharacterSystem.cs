using BaseFrame;
using UnityEngine;

namespace DorteTor
{
	/// <summary>
	/// The anchor of a partner's character: turning it turns the model (BaseObject) below it.
	/// </summary>
	public class CharacterSystem : MonoBehaviour
	{
		public CharacterModel BaseObject { get; private set; }

		public void Init(int _partnerIndex)
		{
			Transform model = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnParts(BF_PoolManager.ePoolMgrCategory.PartnerParts, string.Format("Partner_{0}", _partnerIndex), true);
			model.SetParentLocalReset(transform);
			BaseObject = model.gameObject.AddOrGetComponent<CharacterModel>();
			model.gameObject.AddOrGetComponent<AnimationEventObserver>();
		}
	}
}
