/*
 * Shows one trade offer in the list: the reward's tier, level and name, tinted by rarity, plus a
 * select mark. Init receives the slot's index in the popup's list. A tap tells the popup to select
 * that index. A tier-up broadcast makes the popup rebuild the whole list.
 */
using BaseFrame;
using DorteTor.Data;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.Networking;

namespace DorteTor
{
    public class ItemTradeListUnit : MonoBehaviour
    {
        [SerializeField] Text txtTier;
        [SerializeField] Text txtLevel;
        [SerializeField] Text txtName;
        [SerializeField] GameObject selectedMark;
        [SerializeField] Button btnSelect;
        [SerializeField] ListUnitTierLocked _tierLocked;

        Popup_ItemTrade popupItemTradeUi;

        [HideInInspector] public tb_ItemTradeEx tbItemTrade;
        tb_ItemEx tbItemEx;
        tb_PartnerItemEx tbPartnerItemEx;

        Color textColor;
        bool isSelected;
        int count;

        private void Awake()
        {
            // The subscription ends when this slot is destroyed, so slots removed by
            // ClearListChild stop reacting.
            MessageBroker.Default.Receive<ListUnitTierLocked.TierUpMessage>()
                .TakeUntilDestroy(this)
                .Subscribe(msg =>
                {
                    RefreshList();
                });
        }

        /// <summary>
        /// _count is the slot's position in the popup's lists, and later serves as the selection
        /// index.
        /// </summary>
        public void Init(Popup_ItemTrade _popupItemTradeUi, tb_ItemTradeEx _tbItemTrade, int _count)
        {
            popupItemTradeUi = _popupItemTradeUi;
            tbItemTrade = _tbItemTrade;
            count = _count;

            string itemName = string.Empty;
            int itemRarity = 0;
            int itemLevel = 0;
            int requireTier = 0;

            if (popupItemTradeUi.IsPartnerItem(tbItemTrade.ItemType))
            {
                tbPartnerItemEx = TableData.Instance.GetPartnerItem(tbItemTrade.ItemIndex);
                itemName = tbPartnerItemEx.GetName();
                itemRarity = tbPartnerItemEx.Rarity;
                // Partner items never have a required tier, so they never get the tier label or
                // the lock overlay.
                requireTier = 0;
            }
            else
            {
                tbItemEx = TableData.Instance.GetItem(tbItemTrade.ItemIndex);
                itemName = tbItemEx.GetName();
                itemRarity = tbItemEx.Rarity;
                itemLevel = tbItemEx.ItemLevel;
                requireTier = tbItemEx.TierMatch;
            }

            txtTier.text = string.Format("T{0}", requireTier);
            txtTier.gameObject.SetActive(0 < requireTier);
            string str_lvMark = BF_Localization.Instance.GetText("OnlyEn_Lv.X", eTextCategory.OnlyEn);
            txtLevel.text = string.Format(str_lvMark, itemLevel);
            txtName.text = itemName;

            string stringColor = BF_Define.RARITY_COLOR[itemRarity];

            // If the rarity colour string does not parse, the texts keep the colour set on the
            // prefab.
            if (ColorUtility.TryParseHtmlString(stringColor, out textColor))
            {
                txtTier.color = textColor;
                txtLevel.color = textColor;
                txtName.color = textColor;
            }

            SetSelectMark(false);

            _tierLocked.gameObject.SetActive(0 < requireTier);

            if (0 < requireTier)
            {
                _tierLocked.Setup(requireTier, ListUnitTierLocked.OwnerType.Itemtrade);
                // Tier-locked slots bind the lock overlay's unlock command to the select button.
                _tierLocked.UnlockCommand.BindTo(btnSelect);
            }
        }

        // ==================================================

        public void SetSelectMark(bool _isSelected)
        {
            selectedMark.SetActive(_isSelected);
        }

        public void OnBtnSelect()
        {
            BF_Sound.Instance.PlayUiButtonSound();

            // Tapping the slot that is already selected does nothing, so the popup never unmarks
            // and remarks the same slot.
            if (popupItemTradeUi.nowSelectTargetItemListArrIndex != count)
            {
                SetSelect();
            }
        }

        void SetSelect()
        {
            SetSelectMark(true);

            popupItemTradeUi.SetTargetItemFromSlot(count);
        }

        void RefreshList()
        {
            popupItemTradeUi.RefreshList();
        }
    } // end ItemTradeListUnit
}
