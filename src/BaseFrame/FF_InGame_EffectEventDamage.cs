using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// The floating number of the damage a fish event (runaway, bleeding) does to the fish. It goes
	/// back to the pool after SHOW_TIME.
	/// </summary>
	public class FF_InGame_EffectEventDamage : MonoBehaviour
	{
		private const float SHOW_TIME = 1f;

		[SerializeField] private Text textDamage;

		public void Init(FF_InGame_Ui _inGame, float _maxHp, int _damage)
		{
			transform.SetParentLocalReset(_inGame.fishDamageParent);
			textDamage.text = _damage.ToString();
			BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Effect, transform, SHOW_TIME);
		}
	}
}
