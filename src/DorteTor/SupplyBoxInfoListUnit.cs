/*
 * Shows one reward entry in a supply-box preview popup: icon, name, rarity background, a
 * confirmation mark and a count label. The label shows either drop rates or amount ranges. The
 * isActive flag picks between those two modes. It is updated from the popup's IsRateText stream
 * set up in Setup and from RateToggleMessage broadcasts received since Awake. Setup resolves the
 * entry's drop-table index, and later toggles use that index to find the matching preview entry
 * again before SetRateActiveText redraws the label.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using BaseFrame;
using DorteTor.ga.pattern;
using DorteTor.Data;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;


namespace DorteTor
{
    public class SupplyBoxInfoListUnit : MonoBehaviour
    {
        [SerializeField] AtlasImage _itemImage;
        [SerializeField] Text _nameLabel;
        [SerializeField] Text _countLabel;
        [SerializeField] Image _confirmationMarkImage;
        [SerializeField] RawImage _itemBg;
        [SerializeField] Button _detailInfoBtn;

        private int index;
        private int itemIndex;
        private bool isActive = false;
        /// <summary>
        /// Holds the subscription to the current popup's rate flag so Setup can dispose it before
        /// subscribing again.
        /// </summary>
        private IDisposable rateDispose;

        public void Awake()
        {
            // AddTo ties this subscription to the component's lifetime, so it lasts across
            // repeated Setup calls.
            MessageBroker.Default.Receive<RateToggleMessage>()
                .Subscribe(msg => 
                {
                    SetRateToggleActive(msg);
                }).AddTo(this);
        }

        public void OnSpawned()
        {

        }

        public void OnDespawned()
        {
            // A despawned row falls back to amount mode until a new rate value arrives.
            isActive = false;
        }

        void SetRateToggleActive(RateToggleMessage msg)
        {
            isActive = msg.isActive;

            // Index 0 is the field's default before Setup assigns it, so the label is not redrawn
            // in that case.
            if(index == 0)
            {
                return;
            }

            tb_ItemDrop itemdropRecord = tb_ItemDrop.Objects.SingleOrDefault(x => x.Index == index);

            // The preview entry is matched on the drop record's reward group and drop item. If no
            // entry matches, the label is left as it is.
            var SupplyBoxPreviewItemDesc = GameIoc.SupplyBoxViewModel.PreviewSupplyDesc.Find(x => x.RewardType == itemdropRecord.RewardGroupType && x.ItemIndex == itemdropRecord.DropItemIndex);
            if(SupplyBoxPreviewItemDesc == null)
            {
                return;
            }

            SetRateActiveText(SupplyBoxPreviewItemDesc);
        }

        public void Setup(SupplyBoxPreviewItemDesc itemDesc, Popup_SupplyBoxInfo vc)
        {
            // Disposing first keeps a reused row from listening to a previous popup's flag.
            rateDispose.DisposeSafe();
            rateDispose = vc.IsRateText.Subscribe(value => {
                isActive = value;
            });

            // SingleOrDefault throws if more than one drop row matches this reward type and item.
            index = tb_ItemDrop.Objects.SingleOrDefault(y => 
            y.RewardGroupType == itemDesc.RewardType &&
            y.DropItemIndex == itemDesc.ItemIndex).Index;
            itemIndex = itemDesc.ItemIndex;
            var atlas = ResourceHelper.ItemSpriteAtlas(itemDesc.ItemType);
            var spriteName = ResourceHelper.ItemSpriteName(itemDesc.ItemType, itemDesc.ItemIndex);
            var name = ResourceHelper.ItemName(itemDesc.ItemType, itemDesc.ItemIndex);

            _itemImage.atlas = atlas;
            _itemImage.spriteName = spriteName;
            _nameLabel.text = name;

            // Item types 31 and above take rarity from the partner-item table, and lower types
            // take it from the regular item table.
            if (31 <= itemDesc.ItemType)
            {
                var itemEx = tb_PartnerItem.Manager.GetItemByIndex(itemDesc.ItemIndex);
                _itemBg.texture = BF_App.Instance.GetTextureIcon(eIconType.ItemRarity_Bg, itemEx.Rarity);
            }
            else
            {
                var itemEx = tb_Item.Manager.GetItemByIndex(itemDesc.ItemIndex);
                _itemBg.texture = BF_App.Instance.GetTextureIcon(eIconType.ItemRarity_Bg, itemEx.Rarity);
            }
                        
            _confirmationMarkImage.gameObject.SetActive(itemDesc.RateType == eSupplyBoxRateType.Confirmation);

            // Listeners are cleared before adding so repeated Setup calls do not stack click
            // handlers.
            _detailInfoBtn.onClick.RemoveAllListeners();
            _detailInfoBtn.onClick.AddListener(ButtonDetailInfo);

            SetRateActiveText(itemDesc);
        }

        public void SetRateActiveText(SupplyBoxPreviewItemDesc itemDesc)
        {
            if (isActive)
            {
                if (itemDesc.RateType == eSupplyBoxRateType.Confirmation)
                {
                    // Confirmed rewards always show "100%" regardless of their drop rate.
                    _countLabel.text = "100%";
                }
                else if (itemDesc.rateGroupType == 1)
                {
                    // Group-1 rates are scaled by the rate constant and then by 100. The "0.###"
                    // pattern keeps up to three decimals and drops trailing zeros, so 2.5 shows
                    // "2.5%".
                    _countLabel.text = string.Format("{0:0.###}%", itemDesc.dropRate * BF_Define.DEFALUT_CALCULRATE_RATE_PER * 100);
                }
                else
                {
                    // The largest DropRateAdd among group-1 rows of the same reward type is taken.
                    // Max throws if no such row exists.
                    int maxRate = tb_ItemDrop.Objects
                    .Where(x => x.RewardGroupType == itemDesc.RewardType &&
                                x.RateGroupType == 1)
                    .Max(y => y.DropRateAdd);

                    // The other groups share what is left after the largest group-1 rate. That
                    // remainder, times 0.001, weights this entry's scaled drop rate.
                    float tmp = BF_Define.DEFALUT_CALCULRATE_RATE - maxRate;
                    float mainRate = tmp * 0.001f;
                    float value = mainRate * (itemDesc.dropRate * BF_Define.DEFALUT_CALCULRATE_RATE_PER);
                    _countLabel.text = string.Format("{0:0.###}%", value);
                }
            }
            else
            {
                // In amount mode, random rewards show a single amount bare, for example "5", and a
                // range in parentheses, for example "(3 ~ 7)".
                if (itemDesc.RateType == eSupplyBoxRateType.Random)
                {
                    if (itemDesc.MinAmount == itemDesc.MaxAmount)
                        _countLabel.text = string.Format("{0}", itemDesc.MinAmount);
                    else
                        _countLabel.text = string.Format("({0} ~ {1})", itemDesc.MinAmount, itemDesc.MaxAmount);
                }
                else
                {
                    // Non-random rewards put even a single amount in parentheses, for example
                    // "(5)".
                    if (itemDesc.MinAmount == itemDesc.MaxAmount)
                        _countLabel.text = string.Format("({0})", itemDesc.MinAmount);
                    else
                        _countLabel.text = string.Format("({0} ~ {1})", itemDesc.MinAmount, itemDesc.MaxAmount);
                }
            }
        }

        public void ButtonDetailInfo()
        {
            var inst = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo);
            // Opens the common item-info popup by the item index stored in Setup.
            inst.Open(itemIndex, eCommonItemInfo_ButtonType.Normal);
        }
    }

}
