/*
 * Lists the coupons a reinforcement row accepts, one unit per entry of CouponIndex, and tracks
 * which one the player picks. SetData fills the units and resets to no selection. Each unit's pick
 * comes back through SelectedFromSlot, which highlights it, enables the parent's reinforce button
 * and updates the shown success rate. The parent popup later reads selectCouponIndex to fill the
 * request and to remove one coupon afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using DorteTor;
using DorteTor.Data;

namespace BaseFrame
{
    public class ItemReinforceCostType_Coupon : PopupViewController
    {
        [SerializeField]
        private Popup_ItemReinforce itemReinforceUi;
        [SerializeField]
        private ItemReinforceNeedCouponListUnit[] itemReinforceNeedCouponListUnit;

        private ItemInfo itemInfo;
        private tb_ItemReinforceEx tbItemReinforce;
        private int selectListIndex;
        [HideInInspector]
        public int selectCouponIndex;

        public void SetActive(bool _isActive)
        {
            gameObject.SetActive(_isActive);
        }

        public void SetData(tb_ItemReinforceEx _tbItemReinforce, ItemInfo _itemInfo)
        {
            SetActive(true);

            tbItemReinforce = _tbItemReinforce;
            itemInfo = _itemInfo;

            // CouponEffect is read at the same positions as CouponIndex, so both arrays are
            // expected to share this length. Units beyond it are hidden: with two coupons and four
            // units, units 2 and 3 are hidden.
            int needItemCount = tbItemReinforce.CouponIndex.Length;

            for (int i = 0; i < itemReinforceNeedCouponListUnit.Length; i++)
            {
                if (i < needItemCount)
                {
                    itemReinforceNeedCouponListUnit[i].SetData(tbItemReinforce.CouponIndex[i], tbItemReinforce.CouponEffect[i], i);
                }
                else
                {
                    itemReinforceNeedCouponListUnit[i].SetActive(false);
                }
            }

            // Index -1 highlights no unit. The call that follows then disables the reinforce
            // button until a coupon is picked.
            SelectedFromSlot(-1, 0);
            SetBtnReinforceInteractable();
        }

        public void SelectedFromSlot(int _selectListIndex, int _selectCouponIndex)
        {
            selectListIndex = _selectListIndex;
            selectCouponIndex = _selectCouponIndex;

            for (int i = 0; i < itemReinforceNeedCouponListUnit.Length; i++)
            {
                itemReinforceNeedCouponListUnit[i].SetSelected(i == _selectListIndex);
            }

            itemReinforceUi.SetBtnReinforceInteractable(true);

            if (0 <= _selectListIndex)
            {
                // Only the None and Success effects update the rate text, and Success shows 100%.
                // Any other value leaves the previous text in place.
                int successType = tbItemReinforce.CouponEffect[_selectListIndex];

                if(successType == (int)eItemReinforceSuccessRateType.None)
                {
                    itemReinforceUi.SetReinforceSuccesRateInfo(itemInfo.reinforceType, itemInfo.reinforceCount, (int)eItemReinforceSuccessRateType.None);
                } else if (successType == (int)eItemReinforceSuccessRateType.Success)
                {
                    itemReinforceUi.SetReinforceSuccesRateInfo(itemInfo.reinforceType, itemInfo.reinforceCount, (int)eItemReinforceSuccessRateType.Success);
                }

            }
        }

        private void SetBtnReinforceInteractable()
        {
            itemReinforceUi.SetBtnReinforceInteractable(0 <= selectListIndex);  
        }
    }
}
