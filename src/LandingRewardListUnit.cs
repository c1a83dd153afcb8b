/*
 * Shows one landing reward as an icon, a name and a count. The drop index is resolved in order
 * against the mission item table, four listed consumable indices, partner items and finally the
 * general item table. Each branch picks the atlas, the sprite and the name, and the rarity
 * background and frame are turned back on only for some kinds. Pressing the row opens the common
 * item info popup for the same index and count.
 */
using BaseFrame;
using DorteTor.Data;
using DorteTor;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LandingRewardListUnit : MonoBehaviour
{
    [SerializeField] private Popup_LandingReward ui;

    [SerializeField] private RawImage itemBg;
    [SerializeField] private AtlasImage icon;
    [SerializeField] private RawImage iconFrame;

    [SerializeField] private Text textItemCount;
    [SerializeField] private Text textItemName;

    private int dropItemIndex;
    private int dropItemCount;

    public void Init(int _dropItemIndex, int _dropItemCount)
    {
        dropItemIndex = _dropItemIndex;
        dropItemCount = _dropItemCount;

        SetData();
    }

    private void SetData()
    {
        // Both start hidden; only partner and general items turn the background on, and only
        // general fishing-type items turn on the frame.
        itemBg.gameObject.SetActive(false);
        iconFrame.gameObject.SetActive(false);

        string strName = string.Empty;
        // Linear search through every mission item row by Index; a mission item gets no background
        // or frame.
        var list = TableData.Instance.GetMissionItemRaw().Values.ToList();
        var missionItem = list.Find(x => (x.Index == dropItemIndex));
        if (null != missionItem)
        {
            strName = TableExtension.GetMissionItemName(dropItemIndex);

            icon.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.Item);
            icon.spriteName = ResourceHelper.ItemSpriteName(dropItemIndex);
        }
        else
        {
            switch (dropItemIndex)
            {
                // These four indices take their name from BF_App's consumable names and their icon
                // from the item atlas, without background or frame.
                case 6001:
                case 6101:
                case 6201:
                case 6301:
                    strName = BF_App.Instance.GetConsumeItemName(dropItemIndex);

                    icon.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.Item);
                    icon.spriteName = ResourceHelper.ItemSpriteName(dropItemIndex);
                    break;


                default:
                    {
                        // 귀속
                        if (ResourceHelper.IsPartnerItemFromIndex(dropItemIndex))
                        {
                            // Partner items use the partner atlas and sprite name, with the rarity
                            // background from their table row.
                            strName = tb_PartnerItem.Manager.GetItemByIndex(dropItemIndex).GetName();

                            icon.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.PartnerItem);
                            icon.spriteName = ResourceHelper.PartnerItemSpriteName(dropItemIndex);

                            //! 아이템 Bg 레어도 체크! 
                            itemBg.gameObject.SetActive(true);
                            var item = tb_PartnerItem.Manager.GetItemByIndex(dropItemIndex);
                            itemBg.texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, item.Rarity);
                        }
                        else
                        {
                            // Anything not matched above is looked up in the general item table,
                            // and the result is used directly.
                            var item = tb_Item.Manager.GetItemByIndex(dropItemIndex);
                            strName = item.GetName();

                            icon.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.Item);
                            icon.spriteName = ResourceHelper.ItemSpriteName(dropItemIndex);

                            itemBg.gameObject.SetActive(true);
                            itemBg.texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, item.Rarity);
                            // The frame appears only for item types from Fishing1_Rod through
                            // Fishing8_Box inclusive.
                            if ((int)BF_Enum.eItemType.Fishing1_Rod <= item.ItemType && item.ItemType <= (int)BF_Enum.eItemType.Fishing8_Box)
                            {
                                iconFrame.gameObject.SetActive(true);
                                iconFrame.texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Frame, item.Rarity);
                            }
                        }
                    }
                    break;
            }
        }

        textItemCount.text = string.Format("{0}", dropItemCount);
        textItemName.text = strName;
    }

    /// <summary>
    /// The popup is opened from the raw index and count rather than from an inventory item.
    /// </summary>
    public void OnBtnItemInfo()
    {
        var popup = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo);
        popup.OpenGainItem(dropItemIndex, dropItemCount);
    }
}
