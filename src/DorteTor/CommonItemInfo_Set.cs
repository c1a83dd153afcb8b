/*
 * Shows the set panel for an equipment row: how many equipped pieces share its set type, whether
 * the set is active, and the set's option lines. Open stores the row and calls RefreshData.
 * RefreshData can be called again later to redraw from the same row, and before any Open it does
 * nothing. The equipped count checks each equip slot type from 1 to ItemData.EQUIP_TYPE_COUNT.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor
{
	/// <summary>
	/// The set panel of a rod, reel, lure or line: how many of the set's pieces are equipped and
	/// the options the whole set gives, marked active when every piece is worn.
	/// </summary>
	public class CommonItemInfo_Set : MonoBehaviour
	{
		[SerializeField] private Text _textSetCount;
		[SerializeField] private Text _textSetOption;
		[SerializeField] private GameObject _objActive;

		private tb_Item _tbItem;

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}

		public void Open(tb_Item _item, ItemInfo _itemInfo)
		{
			SetActive(true);
			_tbItem = _item;
			RefreshData();
		}

		public void RefreshData()
		{
			if (_tbItem == null)
				return;

			int setType = _tbItem.ItemSetType;
			int equipCount = 0;
			// For example, with 4 slot types and pieces of this set in 2 of them, the text reads
			// 2/4.
			for (int type = 1; type <= ItemData.EQUIP_TYPE_COUNT; type++)
			{
				ItemInfo equip = GameIoc.InventoryViewModel.GetEquipItemByType(type);
				if (equip != null && equip.itemSetType == setType)
					equipCount++;
			}
			_textSetCount.text = string.Format("{0}/{1}", equipCount, ItemData.EQUIP_TYPE_COUNT);
			_objActive.SetActive(BF_DataManager.Instance.itemData.CheckItemSet(setType));

			var builder = new StringBuilder();
			tb_ItemSetOptionEx option = TableData.Instance.GetItemSetOption(setType);
			if (option != null)
			{
				var itemData = BF_DataManager.Instance.itemData;
				for (int i = 0; i < option.OptionAbilityType_Normalized.Length; i++)
				{
					int abilityType = option.OptionAbilityType_Normalized[i];
					// Entries with a type of 0 or less are skipped, and the value is read from the
					// same position in OptionAbilityValue_Normalized.
					if (abilityType <= 0)
						continue;

					if (builder.Length > 0)
						builder.Append('\n');
					builder.Append(itemData.GetAbilityTypeName(abilityType)).Append(" +")
						.Append(itemData.GetDisplayAbility((BF_Enum.eAbilityType)abilityType, option.OptionAbilityValue_Normalized[i]));
				}
			}
			_textSetOption.text = builder.ToString();
		}
	}
}
