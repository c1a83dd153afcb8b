/*
 * Fills one row of the partner-item selection list in Popup_HaveItemSelectList. Init takes its
 * table record from the given PartnerItemPair and sets the rarity background, frame and grade
 * textures, the icon, the name and the description. This row has no reinforce, durability, tier or
 * equipped display. The detail button opens the common item-info popup by the record's table
 * index. The choice button reports the pair to the owning popup.
 */
using UnityEngine;
using UnityEngine.UI;
using DorteTor.ga.pattern;
using DorteTor.Data;
using BaseFrame;

namespace DorteTor
{
    public class HavePartnerItemSelectListUnit : MonoBehaviour
    {
        [SerializeField] AtlasImage icon;
        [SerializeField] Text textName;
        [SerializeField] Text textExplain;
        [SerializeField] RawImage iconBg;
        [SerializeField] RawImage iconFrame;
        [SerializeField] RawImage iconGrade;
        [SerializeField] Button btnSelect;
        // data
        Popup_HaveItemSelectList popupItemTradeChoiceUi;
        PartnerItemPair itemInfo;
        tb_PartnerItemEx tbPartnerItem;
        Color textColor;
        bool isSelected;
        int count;

        public void Init(Popup_HaveItemSelectList _popupItemTradeChoiceUi, PartnerItemPair _itemInfo, int _count)
        {
            popupItemTradeChoiceUi = _popupItemTradeChoiceUi;
            itemInfo = _itemInfo;
            this.count = _count;

            // The pair already carries its table record, so no separate table lookup is made here.
            this.tbPartnerItem = itemInfo.Record;

            iconBg.gameObject.SetActive(false);
            iconFrame.gameObject.SetActive(false);
            
            iconBg.gameObject.SetActive(true);
            iconBg.texture = BF_App.Instance.GetTextureIcon(eIconType.ItemRarity_Bg, this.tbPartnerItem.Rarity);
            
            iconFrame.gameObject.SetActive(true);
            iconFrame.texture = BF_App.Instance.GetTextureIcon(eIconType.ItemRarity_Frame, this.tbPartnerItem.Rarity);
            
            this.iconGrade.texture = BF_App.Instance.GetTextureIcon(eIconType.ItemRarity_Grade, this.tbPartnerItem.Rarity);
            
            // Icon 처리
            icon.spriteName = ResourceHelper.PartnerItemSpriteName(tbPartnerItem.Index);
            // Name 처리
            this.textName.text = TableExtension.GetName((tb_PartnerItem)tbPartnerItem);
            // Explain 처리
            this.textExplain.text = (tbPartnerItem as tb_PartnerItemEx).GetDesc();
        }

        public void OnBtnDetailInfo()
        {
            var inst = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo);
            // The detail popup is opened by table index instead of by an owned-item instance.
            inst.Open(this.tbPartnerItem.Index, eCommonItemInfo_ButtonType.Normal);
        }

        public void OnBtnChoice()
        {
            // This uses the same ChoiceFromSlot as regular item rows, with the regular-item
            // argument null and the partner pair in the second slot.
            popupItemTradeChoiceUi.ChoiceFromSlot(null, this.itemInfo);
        }
    }
}
