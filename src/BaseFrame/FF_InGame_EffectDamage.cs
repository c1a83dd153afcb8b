using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// The floating damage number over the fish: the damage, the added damage and the critical mark,
	/// or Miss. It goes back to the pool after SHOW_TIME.
	/// </summary>
	public class FF_InGame_EffectDamage : MonoBehaviour
	{
		private const float SHOW_TIME = 1f;

		[SerializeField] private Text textDamage;
		[SerializeField] private Text textAddDamage;
		[SerializeField] private GameObject criticalObj;
		[SerializeField] private GameObject missObj;

		public void Init(FF_InGame_Ui _inGame, float _maxHp, int _damage, int _addDamage, bool _isCritical)
		{
			Show(_inGame);
			missObj.SetActive(false);
			criticalObj.SetActive(_isCritical);
			textDamage.text = _damage.ToString();
			textAddDamage.text = 0 < _addDamage ? string.Format("+{0}", _addDamage) : string.Empty;
		}

		public void SetMiss(FF_InGame_Ui _inGame)
		{
			Show(_inGame);
			missObj.SetActive(true);
			criticalObj.SetActive(false);
			textDamage.text = string.Empty;
			textAddDamage.text = string.Empty;
		}

		private void Show(FF_InGame_Ui _inGame)
		{
			transform.SetParentLocalReset(_inGame.fishDamageParent);
			BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Effect, transform, SHOW_TIME);
		}
	}
}
