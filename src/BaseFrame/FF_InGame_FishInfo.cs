/*
 * Drives the hooked fish's info panel from the FF_InGame_Ui passed to Init. It reads the fish's
 * HP, distances and status on each call rather than caching them, so Init must run before any
 * other method. SetActive(true) fills the whole panel, and afterwards callers refresh parts of it
 * through SetHp, UpdateInfo or SetFishStatus. Damage numbers are pooled Effect_Damage objects. The
 * fish event icon scales in and out with DOTween, and its shrink ends with a delayed call that
 * resets the fish event data.
 */
using DG.Tweening;
using DorteTor;
using DorteTor.Data;
using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// The hooked fish's panel: name, HP bar, the distance now and the longest line, the status marks
	/// (stunned, braked, down) and the fish event icon with its time bar.
	/// </summary>
	public class FF_InGame_FishInfo : MonoBehaviour
	{
		private const float EVENT_ICON_SCALE_TIME = 0.3f;
		private const float DIE_INFO_SCALE = 1.2f;

		public GameObject fishIconObj;
		public GameObject fishEventParent;
		public Image fishEventTimeBar;
		public AtlasImage iconFishEvent;

		[SerializeField] private Transform fishInfoObj;
		[SerializeField] private Text textFishName;
		[SerializeField] private Image hpBar;
		[SerializeField] private Text textHp;
		[SerializeField] private Text textNowDistance;
		[SerializeField] private Text textMaxDistance;
		[SerializeField] private GameObject stunObj;
		[SerializeField] private GameObject brakeBuffObj;
		[SerializeField] private GameObject dieObj;

		private FF_InGame_Ui inGame;

		public void Init(FF_InGame_Ui _inGame)
		{
			inGame = _inGame;
			// Cancelling the pending reset keeps a shrink started in an earlier round from
			// resetting the fish event after re-initialisation.
			CancelInvokeFishEventIconDeduction();
			InitFishInfoObjScale();
			gameObject.SetActive(false);
		}

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
			if (_isActive)
			{
				textFishName.text = inGame.fish.tbFish.GetName();
				SetHp();
				SetMaxDistanceInfo();
				SetFishStatus();
				UpdateInfo();
			}
		}

		public void SetHp()
		{
			FF_Fish fish = inGame.fish;
			// Guards against a max HP of zero. Example: 37 of 120 HP gives 0.308, which fills the
			// bar to 30.8% and shows the text 31% after rounding up.
			float rate = 0f < fish.maxHp ? fish.nowHp / fish.maxHp : 0f;
			hpBar.fillAmount = rate;
			textHp.text = string.Format("{0}%", Mathf.CeilToInt(rate * 100f));
		}

		public void SetFishStatus()
		{
			if (inGame.fish == null)
			{
				return;
			}

			stunObj.SetActive(BF_Singleton<BF_DataManager>.Instance.fishStatusData.IsPlayFishStatusType(eFishStatusType.Stun));
			brakeBuffObj.SetActive(inGame.isBrakeResultBuff);
			dieObj.SetActive(inGame.fish.IsDie());
		}

		public void SetMaxDistanceInfo()
		{
			if (inGame.fish == null)
			{
				return;
			}

			textMaxDistance.text = GetDistanceText(inGame.fish.maxDistance);
		}

		public void SetNowDistanceFontSize(int _fontSize)
		{
			textNowDistance.fontSize = _fontSize;
		}

		public void UpdateInfo()
		{
			textNowDistance.text = GetDistanceText(inGame.fish.nowDistance);
		}

		private string GetDistanceText(float _distance)
		{
			BF_Enum.eUnitType unitType = BF_Singleton<BF_DataManager>.Instance.distanceUnitType;
			// Example: 250 cm with unit m converts to 2.5, shown as "2.5m"; the unit suffix is the
			// enum's name.
			return string.Format("{0:F1}{1}", BF_Util.ConvertUnit(_distance, unitType), unitType);
		}

		public void SetDamageEffect(float _maxHp, int _damage)
		{
			// The plain-damage overload, with no added damage and no critical mark.
			SetDamageEffect(_maxHp, _damage, 0, false);
		}

		public void SetDamageEffect(float _maxHp, int _damage, int _addDamage, bool _isCritical)
		{
			Transform effect = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnEffect(BF_PoolManager.ePoolMgrCategory.Effect, "Effect_Damage", true);
			effect.GetComponent<FF_InGame_EffectDamage>().Init(inGame, _maxHp, _damage, _addDamage, _isCritical);
		}

		public void InitFishInfoObjScale()
		{
			fishInfoObj.localScale = Vector3.one;
		}

		/// <summary>
		/// A downed fish's panel is drawn larger until the fish comes back.
		/// </summary>
		public void SetFishInfoObjChangeScale(bool _isDie)
		{
			fishInfoObj.localScale = _isDie ? Vector3.one * DIE_INFO_SCALE : Vector3.one;
		}

		public void SetFishEventIconExpand()
		{
			// Starting from zero makes the icon grow over 0.3 s each time an event begins.
			fishEventParent.transform.localScale = Vector3.zero;
			fishEventParent.transform.DOScale(Vector3.one, EVENT_ICON_SCALE_TIME);
		}

		/// <summary>
		/// Called every frame once the event has run out; the first call shrinks the icon and, when it
		/// is gone, ends the event, which puts the fish icon back.
		/// </summary>
		public void SetFishEventIconReduction()
		{
			// The pending Invoke acts as the guard, so repeated per-frame calls during the shrink
			// return here and the tween and reset start only once.
			if (IsInvoking("FishEventIconDeduction"))
			{
				return;
			}

			fishEventParent.transform.DOScale(Vector3.zero, EVENT_ICON_SCALE_TIME);
			// Invoke waits the same 0.3 s as the tween, so the event is reset once the icon has
			// reached zero scale.
			Invoke("FishEventIconDeduction", EVENT_ICON_SCALE_TIME);
		}

		public void CancelInvokeFishEventIconDeduction()
		{
			CancelInvoke("FishEventIconDeduction");
		}

		private void FishEventIconDeduction()
		{
			BF_Singleton<BF_DataManager>.Instance.fishEventData.InitFishEvent();
		}
	}
}
