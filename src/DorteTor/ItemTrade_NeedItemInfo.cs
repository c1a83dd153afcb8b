/*
 * Builds the cost side of an item trade from a tb_ItemTradeEx row and tracks how many trades are
 * asked for. Init scans the row's needed entries, resets the state and draws. The plus and minus
 * buttons move tradeItemCount between 1 and GetMaxTradeCount, and the choice button fills
 * choiceItemInfo or choicePartnerItemInfo from the select-list popup. The three Normalized arrays
 * are read at the same position, so the type and count arrays must be at least as long as the
 * index array. Every change redraws through Refresh, and the owning popup reads IsEnableTrade and
 * the getters to run the trade.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;
using static BaseFrame.BF_Enum;

namespace DorteTor
{
	/// <summary>
	/// What a trade takes: each needed item with the held and needed count, the trade count, and
	/// the one owned piece of gear or partner item that is given up when the trade needs a unique
	/// one (chosen in Popup_HaveItemSelectList). Such a trade is done once at a time; materials
	/// allow as many trades as the held stacks pay for.
	/// </summary>
	public class ItemTrade_NeedItemInfo : MonoBehaviour
	{
		[SerializeField] private Text textNeedItems;
		[SerializeField] private Text textTradeCount;
		[SerializeField] private Button btnPlus;
		[SerializeField] private Button btnMinus;
		[SerializeField] private Button btnChoice;
		[SerializeField] private Text textChoice;

		private Popup_ItemTrade ui;
		private tb_ItemTradeEx tbItemTrade;
		/// <summary>
		/// Starts at 1 and never drops below it; each needed count is multiplied by it.
		/// </summary>
		private int tradeItemCount = 1;

		/// <summary>
		/// Index 0 means the trade needs no chosen piece; otherwise this is the unique item to pick
		/// in the popup.
		/// </summary>
		private int choiceItemType;
		private int choiceItemIndex;
		/// <summary>
		/// Filled by the select-list callback; Refresh shows the gear name when it is set, else the
		/// partner item's name.
		/// </summary>
		private ItemInfo choiceItemInfo;
		private PartnerItemPair choicePartnerItemInfo;

		public void Init(Popup_ItemTrade _ui, tb_ItemTradeEx _tbItemTrade)
		{
			ui = _ui;
			tbItemTrade = _tbItemTrade;
			tradeItemCount = 1;
			choiceItemType = 0;
			choiceItemIndex = 0;
			choiceItemInfo = null;
			choicePartnerItemInfo = null;

			// Entries with index 0 or below are empty slots. If several unique items are needed,
			// the loop keeps the last one, so only one chosen piece is tracked.
			for (int i = 0; i < tbItemTrade.NeedItemIndex_Normalized.Length; i++)
			{
				int itemType = tbItemTrade.NeedItemType_Normalized[i];
				int itemIndex = tbItemTrade.NeedItemIndex_Normalized[i];
				if (0 < itemIndex && IsUniqueItem(itemType, itemIndex))
				{
					choiceItemType = itemType;
					choiceItemIndex = itemIndex;
				}
			}

			Refresh();
		}

		public int GetTradeItemCount()
		{
			return tradeItemCount;
		}

		public ItemInfo GetChoiceItemInfo()
		{
			return choiceItemInfo;
		}

		public PartnerItemPair GetChoicePartnerItemInfo()
		{
			return choicePartnerItemInfo;
		}

		public bool IsEnableTrade()
		{
			// A unique piece is needed but none has been chosen yet.
			if (0 < choiceItemIndex && choiceItemInfo == null && choicePartnerItemInfo == null)
				return false;

			for (int i = 0; i < tbItemTrade.NeedItemIndex_Normalized.Length; i++)
			{
				int itemType = tbItemTrade.NeedItemType_Normalized[i];
				int itemIndex = tbItemTrade.NeedItemIndex_Normalized[i];
				// Unique entries are paid by the chosen piece, so their stock is not checked. For
				// example, need 4 with a trade count of 3 requires 12 held.
				if (itemIndex <= 0 || IsUniqueItem(itemType, itemIndex))
					continue;

				if (GetHaveCount(itemType, itemIndex) < tbItemTrade.NeedItemCount_Normalized[i] * tradeItemCount)
					return false;
			}

			return true;
		}

		public void OnBtnPlus()
		{
			// Refresh disables the plus button at the same bound, so this check only matters if
			// the button is pressed anyway.
			if (tradeItemCount < GetMaxTradeCount())
			{
				tradeItemCount++;
				Refresh();
				ui.SetAddTradeCountInfo();
			}
		}

		public void OnBtnMinus()
		{
			if (1 < tradeItemCount)
			{
				tradeItemCount--;
				Refresh();
				ui.SetAddTradeCountInfo();
			}
		}

		public void OnBtnChoice()
		{
			var popup = FlowNavigationHelper.PushPopup<Popup_HaveItemSelectList>(ePopupUi.Popup_HaveItemSelectList);
			popup.Open(PopupHaveItemSelectListUiType.itemTrade, choiceItemType, choiceItemIndex, null, (itemInfo, partnerItemInfo) =>
			{
				choiceItemInfo = itemInfo;
				choicePartnerItemInfo = partnerItemInfo;
				Refresh();
				ui.CheckTradeCondition();
			});
		}

		private void Refresh()
		{
			var builder = new StringBuilder();
			for (int i = 0; i < tbItemTrade.NeedItemIndex_Normalized.Length; i++)
			{
				int itemType = tbItemTrade.NeedItemType_Normalized[i];
				int itemIndex = tbItemTrade.NeedItemIndex_Normalized[i];
				if (itemIndex <= 0)
					continue;

				if (builder.Length > 0)
					builder.Append('\n');
				builder.AppendFormat("{0} {1}/{2}", ItemName(itemType, itemIndex), GetHaveCount(itemType, itemIndex), tbItemTrade.NeedItemCount_Normalized[i] * tradeItemCount);
			}
			textNeedItems.text = builder.ToString();
			textTradeCount.text = tradeItemCount.ToString();

			int maxCount = GetMaxTradeCount();
			btnPlus.interactable = tradeItemCount < maxCount;
			btnMinus.interactable = 1 < tradeItemCount;

			// The choice button is shown only when a unique item is needed.
			btnChoice.gameObject.SetActive(0 < choiceItemIndex);
			if (choiceItemInfo != null)
				textChoice.text = ItemName(choiceItemInfo.itemType, choiceItemInfo.itemIndex);
			else if (choicePartnerItemInfo != null)
				textChoice.text = choicePartnerItemInfo.Record.GetName();
			else
				textChoice.text = string.Empty;
		}

		private int GetMaxTradeCount()
		{
			// A trade that gives up a chosen piece is capped at one.
			if (0 < choiceItemIndex)
				return 1;

			int maxCount = int.MaxValue;
			for (int i = 0; i < tbItemTrade.NeedItemIndex_Normalized.Length; i++)
			{
				int needCount = tbItemTrade.NeedItemCount_Normalized[i];
				if (tbItemTrade.NeedItemIndex_Normalized[i] <= 0 || needCount <= 0)
					continue;

				// Integer division floors. For example, with 10 of A held at 3 each and 5 of B
				// held at 2 each, the values are 3 and 2, so the max is 2.
				maxCount = Mathf.Min(maxCount, GetHaveCount(tbItemTrade.NeedItemType_Normalized[i], tbItemTrade.NeedItemIndex_Normalized[i]) / needCount);
			}

			// No countable entry leaves int.MaxValue, and too little stock gives 0. Both become 1,
			// so the counter always allows one trade, and IsEnableTrade decides whether it can go
			// through.
			return maxCount == int.MaxValue ? 1 : Mathf.Max(1, maxCount);
		}

		/// <summary>
		/// Gear, and partner items that do not stack, are given up one owned piece at a time.
		/// </summary>
		private static bool IsUniqueItem(int _itemType, int _itemIndex)
		{
			switch ((eItemType)_itemType)
			{
				case eItemType.Rod:
				case eItemType.Reel:
				case eItemType.Lure:
				case eItemType.Line:
					return true;
			}

			if (ResourceHelper.IsPartnerItemType(_itemType))
			{
				tb_PartnerItemEx tbPartnerItem = TableData.Instance.GetPartnerItem(_itemIndex);
				return tbPartnerItem != null && tbPartnerItem.ItemStack <= 1;
			}

			return false;
		}

		private static int GetHaveCount(int _itemType, int _itemIndex)
		{
			switch ((eItemType)_itemType)
			{
				case eItemType.Rod:
				case eItemType.Reel:
				case eItemType.Lure:
				case eItemType.Line:
					// Gear counts only the pieces the inventory reports as tradable.
					return GameIoc.InventoryViewModel.GetTradableHaveItemCount((eItemType)_itemType, _itemIndex);
				case eItemType.Material:
					return GameIoc.InventoryViewModel.GetStackItemCount(_itemIndex);
			}

			if (ResourceHelper.IsPartnerItemType(_itemType))
			{
				tb_PartnerItemEx tbPartnerItem = TableData.Instance.GetPartnerItem(_itemIndex);
				PartnerItemPair[] haveItems = GameIoc.PartnerViewModel.GetPartnerItems(_itemIndex);
				if (haveItems.Length <= 0)
					return 0;

				// A stackable partner item reads the count on its first held entry. A non-stacking
				// one counts its held entries, e.g. 3 entries give 3.
				return tbPartnerItem != null && 1 < tbPartnerItem.ItemStack ? haveItems[0].Item.count : haveItems.Length;
			}

			// Types not handled above count as none held.
			return 0;
		}

		/// <summary>
		/// Partner items are named from the partner-item table and all others from the item table;
		/// a missing row gives an empty name.
		/// </summary>
		private static string ItemName(int _itemType, int _itemIndex)
		{
			if (ResourceHelper.IsPartnerItemType(_itemType))
			{
				tb_PartnerItemEx tbPartnerItem = TableData.Instance.GetPartnerItem(_itemIndex);
				return tbPartnerItem != null ? tbPartnerItem.GetName() : string.Empty;
			}

			tb_Item tbItem = TableData.Instance.GetItem(_itemIndex);
			return tbItem != null ? tbItem.GetName() : string.Empty;
		}
	}
}
