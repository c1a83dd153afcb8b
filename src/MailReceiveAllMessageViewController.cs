/*
 * Builds the text of the receive-all popup: up to four reward lines in _itemColor, a "..." line
 * when more were counted, then a localized closing line. Items come first, with stackable types
 * summed by table index and other items listed one line per entry. Partner items, currencies,
 * experience and supply boxes follow, and supply boxes are always summed by index. receiveCount
 * and isMaxViewCount are shared across all sections through AddReceiveCount, and every SetData
 * call resets them.
 */
using System.Collections.Generic;
using DorteTor.Data;
using DorteTor.Service.Param;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

using BaseFrame;

public class MailReceiveAllMessageViewController : MonoBehaviour
{
    [SerializeField]
    private Color _itemColor;

    [SerializeField]
    private Text _messageText;

    /// <summary>
    /// Set once four lines are written; from then on no further lines are appended.
    /// </summary>
    private bool isMaxViewCount = false;
    private int MAX_RECEIVE_VIEW_COUNT = 4;
    private int receiveCount = 0;
    private string itemName = string.Empty;
    /// <summary>
    /// Sums counts per item index for stackable items, and later for supply boxes.
    /// </summary>
    private Dictionary<int, int> dicRewardStackItem = new Dictionary<int, int>();

    public void SetData(Currency recv_currencies, List<Item> items, List<PartnerInven> partnerInvens, int exp, List<SupplyBox> supplyboxes)
    {
        dicRewardStackItem.Clear();
        receiveCount = 0;
        itemName = string.Empty;

        StringBuilder str = new StringBuilder();
        isMaxViewCount = false;
        if (items != null)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (isMaxViewCount == false)
                {
                    tb_Item tableItem = TableData.Instance.GetItem(items[i].item_idx);
                    itemName = tableItem.GetName();

                    // For example two stackable entries with the same index and counts 3 and 2
                    // produce one line, "name x5".
                    if (BF_Singleton<BF_DataManager>.Instance.itemData.IsStackItem((ItemData.ItemType)tableItem.ItemType) == true)
                    {
                        if (dicRewardStackItem.ContainsKey(tableItem.Index) == true)
                        {
                            dicRewardStackItem[tableItem.Index] += items[i].count;
                        }
                        else
                        {
                            dicRewardStackItem.Add(tableItem.Index, items[i].count);
                        }
                    }
                    else
                    {
                        // Non-stackable items get a line each, in the order received.
                        str.AppendFormat("{0} x{1}\n", itemName, items[i].count);
                        AddReceiveCount();
                    }
                }
                else
                {
                    AddReceiveCount();
                }
            }

            // Summed stackable lines come after all non-stackable lines, in the dictionary's
            // enumeration order.
            foreach (var itemIndex in dicRewardStackItem.Keys)
            {
                if (isMaxViewCount == false)
                {
                    tb_Item tableItem = TableData.Instance.GetItem(itemIndex);
                    itemName = tableItem.GetName();

                    str.AppendFormat("{0} x{1}\n", itemName, dicRewardStackItem[itemIndex]);
                }
                AddReceiveCount();
            }
            // Emptied so the supply-box sums below start from nothing.
            dicRewardStackItem.Clear();
        }

        if (partnerInvens != null)
        {
            for (int i = 0; i < partnerInvens.Count; i++)
            {
                if (isMaxViewCount == false)
                {
                    tb_PartnerItemEx tablePartnerInven = TableData.Instance.GetPartnerItem(partnerInvens[i].item_idx);
                    itemName = tablePartnerInven.GetName();

                    str.AppendFormat("{0} x{1}\n", itemName, partnerInvens[i].count);
                }
                // Partner items are counted even after the cap, so they can still trigger the
                // "..." line.
                AddReceiveCount();
            }
        }

        if (recv_currencies != null)
        {
            if (0 < recv_currencies.coin)
            {
                if (isMaxViewCount == false)
                {
                    itemName = BF_App.Instance.GetConsumeItemName(6101);
                    // Currencies and experience read as amount then name, unlike items, which read
                    // as name then xcount.
                    str.AppendFormat("{0} {1}\n", recv_currencies.coin, itemName);
                }
                AddReceiveCount();
            }

            if (0 < recv_currencies.coral)
            {
                if (isMaxViewCount == false)
                {
                    itemName = BF_App.Instance.GetConsumeItemName(6201);
                    str.AppendFormat("{0} {1}\n", recv_currencies.coral, itemName);
                }
                AddReceiveCount();
            }

            if (0 < recv_currencies.pearl)
            {
                if (isMaxViewCount == false)
                {
                    itemName = BF_App.Instance.GetConsumeItemName(6301);
                    str.AppendFormat("{0} {1}\n", recv_currencies.pearl, itemName);
                }
                AddReceiveCount();
            }

            if (0 < recv_currencies.hook)
            {
                if (isMaxViewCount == false)
                {
                    itemName = BF_App.Instance.GetConsumeItemName(6001);
                    str.AppendFormat("{0} {1}\n", recv_currencies.hook, itemName);
                }
                AddReceiveCount();
            }
        }

        // 경험치
        if (0 < exp)
        {
            if (isMaxViewCount == false)
            {
                itemName = BF_App.Instance.GetConsumeItemName(6601);
                str.AppendFormat("{0} {1}\n", exp, itemName);
            }
            AddReceiveCount();
        }

        if (supplyboxes != null)
        {
            for (int i = 0; i < supplyboxes.Count; i++)
            {
                if (isMaxViewCount == false)
                {
                    tb_Item tableItem = TableData.Instance.GetItem(supplyboxes[i].item_idx);
                    itemName = tableItem.GetName();

                    // Unlike items, supply boxes are summed by index without a stackable check.
                    if (dicRewardStackItem.ContainsKey(tableItem.Index) == true)
                    {
                        dicRewardStackItem[tableItem.Index] += supplyboxes[i].count;
                    }
                    else
                    {
                        dicRewardStackItem.Add(tableItem.Index, supplyboxes[i].count);
                    }
                }
            }

            foreach (var itemIndex in dicRewardStackItem.Keys)
            {
                if (isMaxViewCount == false)
                {
                    tb_Item tableItem = TableData.Instance.GetItem(itemIndex);
                    itemName = tableItem.GetName();

                    str.AppendFormat("{0} x{1}\n", itemName, dicRewardStackItem[itemIndex]);
                }
                AddReceiveCount();
            }
        }

        // For example four item lines followed by a coin reward: the coin line is skipped but
        // counted as fifth, so "..." is added.
        if(MAX_RECEIVE_VIEW_COUNT < receiveCount)
        {
			str.AppendFormat("...\n");
        }

        string finishStrMessage = BF_Localization.Instance.GetText("Popup_MailBox_ItemGet_Text", eTextCategory.Popup);
        // The reward lines are wrapped in a colour tag built from _itemColor, and the localized
        // closing text goes below.
        _messageText.text = string.Format("<color={0}>{1}</color>\n{2}", _itemColor.ToRGBHex(), str.ToString(), finishStrMessage);
    }

    /// <summary>
    /// Counts one reward and raises the cap flag when the fourth is reached, so the fifth and later
    /// lines are suppressed.
    /// </summary>
    private void AddReceiveCount()
    {
        receiveCount++;
        if(isMaxViewCount == true)
        {
            return;
        }

        if(MAX_RECEIVE_VIEW_COUNT <= receiveCount)
        {
            isMaxViewCount = true;
        }
    }

    #region Animation Event
    public void CallFromAniEvent()
    {
    }
    #endregion
}
