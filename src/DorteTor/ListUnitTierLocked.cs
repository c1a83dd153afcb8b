/*
 * Overlay that covers a row until the player reaches its tier, showing the level needed and a
 * currency price to unlock early. Setup loads the target tier record, and Refresh works out the
 * state. Every TierUpMessage runs Refresh again, so all overlays update when any one unlock
 * succeeds. Tapping either explains why the tier is locked or asks the player to confirm paying; a
 * confirmed payment calls the tier-up service and publishes that message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service;

namespace DorteTor
{
	public partial class ListUnitTierLocked : MonoBehaviour
	{
		/// <summary>
		/// When a tier record's UnlockBan equals this, the tier cannot be bought: no price is shown
		/// and tapping only shows a notice.
		/// </summary>
		const int UNLOCK_BAN_OK = 1;

		public enum OwnerType
		{
			Shop = 0,
			Stage,
			Supplybox,
			Itemtrade,
		}

		/// <summary>
		/// Unlockable means the target is exactly one tier above the player's; Locked covers
		/// further tiers and banned ones.
		/// </summary>
		enum State
		{
			Unlocked = 0,
			Unlockable,
			Locked,
			LastLocked,
		}

		[SerializeField] AtlasImage _currencyIcon;
		[SerializeField] Text _currencyAmount;
		[SerializeField] Text _needLv;
		[SerializeField] Text _needTier;
		[SerializeField] Button _unlockButton;

		int _nextTier;
		OwnerType _ownerType;
		tb_Tier _nextTierRecord;
		int _currencyAmountValue;
		
		readonly ReactiveProperty<State> _state = new ReactiveProperty<State>();
		public ReactiveCommand UnlockCommand;

		void Awake()
		{
			_unlockButton.onClick.AddListener(OnClickUnlock);

			// Every overlay listens, so one tier-up refreshes all of them; the subscription ends
			// when this object is destroyed.
			MessageBroker.Default.Receive<TierUpMessage>().TakeUntilDestroy(this).Subscribe(msg =>
			{
				Refresh();
			});
		}

		/// <summary>
		/// Must run before any TierUpMessage is handled, since Refresh reads the tier record loaded
		/// here.
		/// </summary>
		public void Setup(int nextTier, OwnerType ownerType)
		{
			_nextTier = nextTier;
			_ownerType = ownerType;
			_nextTierRecord = tb_Tier.Manager.GetItemByIndex(_nextTier);
			_needLv.text = string.Format("Lv {0}", _nextTierRecord.UnlockLv);
			_needTier.text = string.Format("{0} Tier", _nextTier);
			_currencyIcon.atlas = SingletonMonoBehaviour<AtlasManager>.Instance.GetAtlas(AtlasManager.AtlasType.Item);
			_currencyIcon.spriteName = ResourceHelper.ItemSpriteName(_nextTierRecord.UnlockCostIndex);

			// The command can run only while the state is Unlocked.
			UnlockCommand = _state.Select(x => x == State.Unlocked).ToReactiveCommand();

			Refresh();
		}

		void Refresh()
		{
			var curTier = BF_Singleton<BF_DataManager>.Instance.playerData.GetPlayerTier();
			var playerLevel = BF_Singleton<BF_DataManager>.Instance.playerData.PlayerLevel.Value;
			// Baseline tier for the discount: the player's tier or the one just below the target,
			// whichever is higher. With tier 2 and target 5, it is 4.
			var curTierModel = Mathf.Max(curTier, _nextTier - 1);
			var curTierRecord = tb_Tier.Manager.GetItemByIndex(curTierModel);

			// Once the tier is reached, the parent row's info button is turned back on and the
			// overlay hides itself.
			if (curTier >= _nextTier)
			{
				_state.Value = State.Unlocked;

				if (this.gameObject.GetComponentInParent<ItemShopListUnit>() != null)
				{
					this.gameObject.GetComponentInParent<ItemShopListUnit>().SetInfoButton = true;
				}

				gameObject.SetActive(false);
				return;
			}

			gameObject.SetActive(true);
			// Last sibling so the overlay draws over the row's contents.
			this.transform.SetAsLastSibling();
			if (_nextTierRecord.UnlockBan == UNLOCK_BAN_OK)
			{
				_currencyAmount.gameObject.SetActive(false);
				_currencyIcon.gameObject.SetActive(false);
				_state.Value = State.Locked;
				return;
			}

			_currencyAmount.gameObject.SetActive(true);
			_currencyIcon.gameObject.SetActive(true);
			_currencyAmount.color = Color.white;

			_currencyAmountValue = _nextTierRecord.UnlockCostCount;
			// Once the player reaches the baseline tier's level, the price falls linearly to zero
			// at the target's level. With levels 20 and 30, the player at 25 and a full cost of
			// 1000, (30 - 25) / 10 * 1000 = 500, floored.
			if (curTierRecord.UnlockLv <= playerLevel)
			{
				var levelCost = (_nextTierRecord.UnlockLv - playerLevel) / (float)(_nextTierRecord.UnlockLv - curTierRecord.UnlockLv) * _nextTierRecord.UnlockCostCount;
				_currencyAmountValue = Mathf.Max(0, Mathf.FloorToInt(levelCost));
			}

			// Only the very next tier can be bought; further tiers stay Locked but still show
			// their price.
			_state.Value = (curTier + 1) == _nextTier ? State.Unlockable : State.Locked;

			var currentAmount = GameIoc.PlayerViewModel.GetConsumeItemCount((BF_Enum.eConsumeItem)_nextTierRecord.UnlockCostIndex);
			// The price turns red when the player holds less of the currency than needed; it is
			// reset to white on every refresh.
			if (currentAmount < _currencyAmountValue)
			{
				_currencyAmount.color = Color.red;
			}

			_currencyAmount.text = _currencyAmountValue.ToString();
		}

		void OnClickUnlock()
		{
			// Locked taps only explain why, with separate text for banned tiers; taps in the
			// Unlocked state do nothing.
			if (_state.Value == State.Locked)
			{
				string notifyMessage;
				if (_nextTierRecord.UnlockBan == UNLOCK_BAN_OK)
				{
					notifyMessage = BF_Singleton<BF_Localization>.Instance.GetText("Tier_Unlock_Ban", eTextCategory.Tier);
				}
				else
				{
					notifyMessage = BF_Singleton<BF_Localization>.Instance.GetText("Tier_Error_Unlock_1", eTextCategory.Tier);
				}
				BF_PopupManager.Open(ePopupType.ButtonType1, notifyMessage);
			}
			else if (_state.Value == State.Unlockable)
			{
				var nextTierRecord = tb_Tier.Manager.GetItemByIndex(_nextTierRecord.Index);
				// The message key includes the owner type name, such as Tier_Unlock_Shop, so each
				// screen gets its own wording.
				var message = string.Format("Tier_Unlock_{0}", _ownerType);
				var messageFormat = BF_Singleton<BF_Localization>.Instance.GetText(message, eTextCategory.Tier);
				var tierName = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("Tier_{0}", _nextTierRecord.Index), eTextCategory.Tier);

				var notifyMessage = string.Format(messageFormat, nextTierRecord.UnlockLv, tierName);
				var parameters = FlowNavigationHelper.SpawnParam();
				parameters["title"] = BF_Singleton<BF_Localization>.Instance.GetText("Common_Notify", eTextCategory.Common);
				parameters["desc"] = notifyMessage;
				parameters["ok"] = BF_Singleton<BF_Localization>.Instance.GetText("Tier_Button_Unlock", eTextCategory.Tier);
				parameters["cancel"] = BF_Singleton<BF_Localization>.Instance.GetText("Common_Cancel", eTextCategory.Common);
				parameters["currency_index"] = nextTierRecord.UnlockCostIndex;
				// The confirmation shows the price computed by the last Refresh.
				parameters["currency_amount"] = _currencyAmountValue;
				parameters["did_ok"] = new Action(OnConfirmConsumption);

				FlowNavigationHelper.PushPopup(ePopupUi.Popup_ConfirmConsumption, parameters);
			}
		}

		void OnConfirmConsumption()
		{
			var unlockService = TierUpService.Spawn();
			// On success the player data is updated and TierUpMessage is published, so every
			// overlay, this one included, refreshes and hides once the tier is reached; a popup
			// keyed by the tier number then announces it.
			unlockService.Request(true).OnSuccess(res =>
			{
				_state.Value = State.Unlocked;

				GameIoc.PlayerViewModel.UpdatePlayer(res.player);

				MessageBroker.Default.Publish(new TierUpMessage());

				var parameters = FlowNavigationHelper.SpawnParam();
				var nameKey = string.Format("Tier_Unlock_Popup_Title_{0}", _nextTier);
				var effectKey = string.Format("Tier_Unlock_Popup_Effect_Desc_{0}", _nextTier);

				parameters["popup_type"] = "UnlockTier";
				parameters["close"] = BF_Singleton<BF_Localization>.Instance.GetText(nameKey, eTextCategory.Tier);
				parameters["body"] = BF_Singleton<BF_Localization>.Instance.GetText(effectKey, eTextCategory.Tier);
				FlowNavigationHelper.PushPopup(ePopupUi.Popup_MissionRewardReceiveNotify, parameters);
			});
		}
	}
}
