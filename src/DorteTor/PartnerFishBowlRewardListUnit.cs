/*
 * Fills one row of a fishbowl's reward list from an item drop record. SetInfo looks the drop's
 * index up first among ordinary items and, failing that, among partner items, then sets the icon,
 * name and count text.
 */
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor
{
	/// <summary>
	/// One possible reward of a fishbowl: the dropped item's icon, name and count range.
	/// </summary>
	public class PartnerFishBowlRewardListUnit : MonoBehaviour
	{
		[SerializeField] private AtlasImage _itemImg;
		[SerializeField] private Text _nameText;
		[SerializeField] private Text _countText;

		public void SetInfo(tb_ItemDrop _dropItem)
		{
			tb_Item item = TableData.Instance.GetItem(_dropItem.DropItemIndex);
			// A null lookup sends the index down the partner item path; if that lookup fails too,
			// the icon is still set from the index and the name is left empty.
			if (item != null)
			{
				_itemImg.atlas = ResourceHelper.ItemSpriteAtlas(item.ItemType);
				_itemImg.spriteName = ResourceHelper.ItemSpriteName(_dropItem.DropItemIndex);
				_nameText.text = item.GetName();
			}
			else
			{
				tb_PartnerItemEx partnerItem = TableData.Instance.GetPartnerItem(_dropItem.DropItemIndex);
				_itemImg.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.PartnerItem);
				_itemImg.spriteName = ResourceHelper.PartnerItemSpriteName(_dropItem.DropItemIndex);
				_nameText.text = partnerItem != null ? partnerItem.GetName() : string.Empty;
			}

			// A fixed count shows as "x3"; a drop of 1 to 5 shows as "x1~5".
			_countText.text = _dropItem.MinCount == _dropItem.MaxCount
				? string.Format("x{0}", _dropItem.MinCount)
				: string.Format("x{0}~{1}", _dropItem.MinCount, _dropItem.MaxCount);
		}
	}
}
