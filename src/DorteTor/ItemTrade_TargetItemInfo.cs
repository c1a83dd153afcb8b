/*
 * Shows the item a trade gives. Init sets the icon and name once from the trade row, then fills
 * the held count, which SetHaveCount can read again later.
 */
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor
{
	/// <summary>
	/// What a trade gives: the item's icon, name and how many of it are held now.
	/// </summary>
	public class ItemTrade_TargetItemInfo : MonoBehaviour
	{
		[SerializeField] private AtlasImage iconItem;
		[SerializeField] private Text textItemName;
		[SerializeField] private Text textHaveCount;

		private tb_ItemTradeEx tbItemTrade;

		public void Init(tb_ItemTradeEx _tbItemTrade)
		{
			tbItemTrade = _tbItemTrade;

			iconItem.atlas = ResourceHelper.ItemSpriteAtlas(tbItemTrade.ItemType);
			iconItem.spriteName = ResourceHelper.ItemSpriteName(tbItemTrade.ItemType, tbItemTrade.ItemIndex);
			textItemName.text = ResourceHelper.ItemName(tbItemTrade.ItemType, tbItemTrade.ItemIndex);

			SetHaveCount();
		}

		public void SetHaveCount()
		{
			// Before Init there is no row, so the call does nothing.
			if (tbItemTrade == null)
				return;

			// The count is read through the partner view model, even for non-partner items.
			int haveCount = GameIoc.PartnerViewModel.GetCurrentNumnberOfMaterials(tbItemTrade.ItemIndex, tbItemTrade.ItemType);
			textHaveCount.text = haveCount.ToString();
		}
	}
}
