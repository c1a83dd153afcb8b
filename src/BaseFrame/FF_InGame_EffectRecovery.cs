using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// The floating number of the HP a fish event gives back to the fish. It goes back to the pool
	/// after SHOW_TIME.
	/// </summary>
	public class FF_InGame_EffectRecovery : MonoBehaviour
	{
		private const float SHOW_TIME = 1f;

		[SerializeField] private Text textRecovery;

		public void Init(FF_InGame_Ui _inGame, int _recovery)
		{
			transform.SetParentLocalReset(_inGame.fishDamageParent);
			textRecovery.text = string.Format("+{0}", _recovery);
			BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Effect, transform, SHOW_TIME);
		}
	}
}
