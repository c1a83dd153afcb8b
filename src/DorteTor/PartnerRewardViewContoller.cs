/*
 * Shows a reward popup built from its parameters. Each list found under its key adds slots cloned
 * from a hidden template, and a currency record adds up to four more. Slots from an earlier
 * showing are destroyed first, and the OK button pops the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using BaseFrame;
using DorteTor.Service.Param;

namespace DorteTor
{
	/// <summary>
	/// The reward popup of the fishbowl and the ad reward: one slot for each dropped partner item,
	/// item, mail gift and currency. The parameters carry all four keys (PartnerItems, Items,
	/// Gifts, Currencies).
	/// </summary>
	public class PartnerRewardViewContoller : PopupViewController
	{
		[SerializeField] private GameObject _content;
		[SerializeField] private GameObject _slotPrefeb;

		private readonly List<GameObject> _slots = new List<GameObject>();

		public override void Show(Parameters parameters)
		{
			base.Show(parameters);
			BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Pop_Reward);
			// The template stays hidden under the content so that only its clones show.
			_slotPrefeb.SetActive(false);
			ClearSlots();

			foreach (PartnerInven item in parameters.GetValueOrDefault("PartnerItems", new List<PartnerInven>()))
				AddSlot(item.item_idx, item.count);

			foreach (Item item in parameters.GetValueOrDefault("Items", new List<Item>()))
				AddSlot(item.item_idx, item.count);

			foreach (Gift gift in parameters.GetValueOrDefault("Gifts", new List<Gift>()))
				AddSlot(gift.item_idx, gift.item_count);

			// Currencies is a single record, not a list; its four amounts map to consume item
			// indexes, and any amount of zero adds no slot.
			Currency currency = parameters.GetValueOrDefault<Currency>("Currencies", null);
			if (currency != null)
			{
				AddSlot((int)eConsumeItemIndex.Coin, currency.coin);
				AddSlot((int)eConsumeItemIndex.Fueltank, currency.coral);
				AddSlot((int)eConsumeItemIndex.Hook, currency.hook);
				AddSlot((int)eConsumeItemIndex.Pearl, currency.pearl);
			}
		}

		private void AddSlot(int _itemIndex, int _count)
		{
			// Zero or negative counts are skipped, so an empty reward leaves the popup with no
			// slots.
			if (_count <= 0)
				return;

			GameObject slot = Instantiate(_slotPrefeb, _content.transform);
			slot.SetActive(true);
			slot.GetComponent<LandingRewardListUnit>().Init(_itemIndex, _count);
			_slots.Add(slot);
		}

		private void ClearSlots()
		{
			foreach (GameObject slot in _slots)
				Destroy(slot);
			_slots.Clear();
		}

		public void OnBtnOk()
		{
			FlowNavigationHelper.Pop(this);
		}
	}
}
