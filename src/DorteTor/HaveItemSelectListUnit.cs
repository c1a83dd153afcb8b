/*
 * Fills one row of the owned-item selection list in Popup_HaveItemSelectList and sends the row's
 * clicks back to that popup or to the common item-info popup. Init stores the popup, the item and
 * a position, looks up the item's table row, and sets the rarity art, reinforce badge, durability
 * text, icon, tier, name and description. Equipped items show an equipped marker in place of the
 * select button. OnBtnDetailInfo opens the detail popup, and OnBtnChoice reports this item to the
 * owning popup.
 */
using UnityEngine;
using UnityEngine.UI;
using DorteTor.ga.pattern;
using DorteTor.Data;
using BaseFrame;

namespace DorteTor
{
    public class HaveItemSelectListUnit : MonoBehaviour
    {
        [SerializeField] AtlasImage icon;
        [SerializeField] Image reinforceBg;
        [SerializeField] Text textReinforceCount;
        [SerializeField] Text textDurability;
        [SerializeField] Text textTier;
        [SerializeField] Text textName;
        [SerializeField] Text textExplain;
        [SerializeField] RawImage iconBg;
        [SerializeField] RawImage iconFrame;
        [SerializeField] RawImage iconGrade;
        [SerializeField] Button btnSelect;
        [SerializeField] GameObject equippedObj;
        // data
        Popup_HaveItemSelectList popupItemTradeChoiceUi;
        ItemInfo itemInfo;
        tb_Item tbItem;
        Color textColor;
        bool isSelected;
        int count;

        public void Init(Popup_HaveItemSelectList _popupItemTradeChoiceUi, ItemInfo _itemInfo, int _count)
        {
            popupItemTradeChoiceUi = _popupItemTradeChoiceUi;
            itemInfo = _itemInfo;
            this.count = _count;

            // Every display step below reads from this table row, so it must be looked up before
            // any rarity texture or text is set.
            this.tbItem = TableData.Instance.GetItem(this.itemInfo.itemIndex);

            iconBg.gameObject.SetActive(false);
            iconFrame.gameObject.SetActive(false);
            
            iconBg.gameObject.SetActive(true);
            iconBg.texture = BF_App.Instance.GetTextureIcon(eIconType.ItemRarity_Bg, this.tbItem.Rarity);
            
            iconFrame.gameObject.SetActive(true);
            iconFrame.texture = BF_App.Instance.GetTextureIcon(eIconType.ItemRarity_Frame, this.tbItem.Rarity);
            
            this.iconGrade.texture = BF_App.Instance.GetTextureIcon(eIconType.ItemRarity_Grade, this.tbItem.Rarity);

            // The badge and text are tied to reinforceCount above zero; the text is cleared first
            // so a row set up again never keeps an older value. A count of 3 shows "+3".
            reinforceBg.gameObject.SetActive(0 < itemInfo.reinforceCount);
            this.textReinforceCount.text = string.Empty;
            if (0 < itemInfo.reinforceCount)
            {
                this.textReinforceCount.text = string.Format("+{0}", itemInfo.reinforceCount);
            }

            // 내구도
            if (ItemData.IsRepairableItem(itemInfo.itemType, itemInfo.itemIndex))
            {
                // Repairable items show current over maximum durability, for example "40/100".
                textDurability.text = $"{itemInfo.durability}/{itemInfo.maxDurability}";
            }
            // Line or Bullet Count
            else if (0 < itemInfo.maxDurability && 0 < itemInfo.durability)
            {
                // Other items with a positive maximum and a positive current value show only the
                // current value as a count, for example "x25".
                textDurability.text = $"x{itemInfo.durability}";
            }
            else
            {
                // Items with no positive durability show nothing.
                textDurability.text = string.Empty;
            }

            // Icon 처리
            icon.spriteName = ResourceHelper.ItemSpriteName(tbItem.Index);
            // Tier 처리
            textTier.text = $"T{tbItem.TierMatch}";
            // Name 처리
            this.textName.text = tbItem.GetName();
            // Explain 처리
            this.textExplain.text = tbItem.GetExplain();
            // Equip 가능 여부 처리
            btnSelect.gameObject.SetActive(itemInfo.isEquipment == false);
            // Exactly one of the select button and the equipped marker is visible, chosen by
            // isEquipment.
            equippedObj.SetActive(itemInfo.isEquipment == true);
        }

        public void OnBtnDetailInfo()
        {
            // Equipped items open the detail popup with a reference back to the selection popup
            // and the equipped-item button type. Other items open it with only the item and the
            // normal button type.
            var inst = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo);
            if (itemInfo.isEquipment)
            {
                inst.Open(popupItemTradeChoiceUi, this.itemInfo, eCommonItemInfo_ButtonType.ItemTradeEquippedItem, null);
            }
            else
            {
                inst.Open(this.itemInfo, eCommonItemInfo_ButtonType.Normal);
            }
        }

        public void OnBtnChoice()
        {
            // The first argument carries a regular item, and the partner-item argument is left
            // null.
            popupItemTradeChoiceUi.ChoiceFromSlot(this.itemInfo, null);
        }
    }
}
