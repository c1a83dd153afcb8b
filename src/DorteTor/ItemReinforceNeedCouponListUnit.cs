/*
 * A selectable slot in a reinforce coupon list. SetData binds it to an item table index and list
 * position, draws the rarity icons and shows owned against needed count; the slot is selectable
 * when at least needItemCount are owned. Clicking plays a sound and reports arrIndex and the item
 * index to the coupon cost panel; SetSelected then sets the mark and the button state.
 */
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace DorteTor
{
    public class ItemReinforceNeedCouponListUnit : MonoBehaviour
    {
        [SerializeField]
        Popup_ItemReinforce itemReinforceUi;
        [SerializeField]
        ItemReinforceCostType_Coupon itemReinforceCostType_CouponUi;

        [SerializeField]
        RawImage iconBg;
        [SerializeField]
        AtlasImage icon;
        [SerializeField]
        RawImage iconFrame;

        [SerializeField]
        Text txtCount;
        [SerializeField]
        GameObject selectedMark;
        [SerializeField]
        Button btnSelect;

        Data.tb_Item tbItem;
        int needItemIndex;
        int needItemEffect;

        /// <summary>
        /// Fixed at 1 in this class, so one owned coupon makes the slot selectable.
        /// </summary>
        int needItemCount = 1;

        int arrIndex;

        /// <summary>
        /// isSelectable is set by SetCountInfo; isSelected is cleared by each SetData.
        /// </summary>
        bool isSelectable = false;
        bool isSelected = false;

        public void SetActive(bool _isActive)
        {
            this.gameObject.SetActive(_isActive);
        }

        public void SetData(int _needItemIndex, int _needItemEffect, int _arrIndex)
        {
            SetActive(true);
            needItemIndex = _needItemIndex;
            needItemEffect = _needItemEffect;
            arrIndex = _arrIndex;
            isSelected = false;

            tbItem = DorteTor.Data.TableData.Instance.GetItem(needItemIndex);
            var rarity = tbItem.Rarity;

            iconBg.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, rarity);
            icon.spriteName = ResourceHelper.ItemSpriteName(needItemIndex);
            iconFrame.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Frame, rarity);

            // Refreshes the mark but not the button; interactable changes only through
            // SetSelected.
            SetSelectMark();
            SetCountInfo();
        }

        private void SetCountInfo()
        {
            int haveCount = GameIoc.InventoryViewModel.GetStackItemCount(needItemIndex);
            isSelectable = needItemCount <= haveCount;

            // Owning 0 of 1 gives "<color=#FF0000>0</color>/1" as rich text; enough owned turns
            // the number gold.
            string colorStr = isSelectable ? "#F0C129" : "#FF0000";
            string tmpStr = string.Format("<color={0}>", colorStr);

            txtCount.text = string.Format("{0}{1}</color>/{2}", tmpStr, haveCount, needItemCount);
        }

        public void SetSelected(bool _isSelect)
        {
            isSelected = _isSelect;
            SetSelectMark();
            SetBtnSelectStatus();
        }

        private void SetSelectMark()
        {
            selectedMark.SetActive(isSelected);
        }

        /// <summary>
        /// Clickable only when enough are owned and the slot is not already selected.
        /// </summary>
        private void SetBtnSelectStatus()
        {
            btnSelect.interactable = isSelectable && !isSelected;
        }

        public void OnBtnSelect()
        {
            BF_Sound.Instance.PlayUiButtonSound();
            itemReinforceCostType_CouponUi.SelectedFromSlot(arrIndex, needItemIndex);
        }
    }
}
