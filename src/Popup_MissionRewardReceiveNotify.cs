/*
 * Shows a notify popup in one of two modes. Show picks the unlock icon and can write an unlock
 * message, "UnlockTier" or "UnlockContents", from its parameters. SetData picks the gift icon,
 * adds each server reward to its view model and lists the rewards in the message. If SetData
 * follows Show, the gift view replaces the unlock view. The popup closes through OnBtnOk, and Hide
 * then runs the "did_ok" callback once.
 */
using System.Collections.Generic;
using System.Text;
using System;
using BaseFrame;
using DG.Tweening;
using DorteTor;
using DorteTor.Data;
using UnityEngine;
using UnityEngine.UI;

public class Popup_MissionRewardReceiveNotify : PopupViewController
{
    [SerializeField] private Image  _iconGift;
    [SerializeField] private Image  _iconUnlock;
    [SerializeField] private Color  _itemColor;
    [SerializeField] private Text   _messageText;
    [SerializeField] private Animator ani;

    string itemName;
    Action m_didOk;
    /// <summary>
    /// Reused across SetData calls and emptied at the start of each call.
    /// </summary>
    StringBuilder sb = new StringBuilder();
    /// <summary>
    /// The back key never closes this popup, so it ends only through OnBtnOk.
    /// </summary>
    public override bool IsCloseableAsBackKey()
    {
        return false;

    }
    public override void Show(Parameters parameters)
    {
        base.Show(parameters);

        _iconGift.gameObject.SetActive(false);
        _iconUnlock.gameObject.SetActive(true);

        // A missing key gives an empty string. Any popup type other than the two handled below
        // leaves _messageText as it was.
        string popupType = parameters.GetValueOrDefault<string>("popup_type", string.Empty);
        string body = parameters.GetValueOrDefault<string>("body", string.Empty);

        // The title, a blank line and the body go inside the colour tag, and the close text
        // follows on a new line without colour. An empty title or body is left out.
        if (string.Equals(popupType, "UnlockTier"))
        {
            string title = parameters.GetValueOrDefault<string>("title", string.Empty);
            string close = parameters.GetValueOrDefault<string>("close", string.Empty);
            StringBuilder s = new StringBuilder();
            if (!string.IsNullOrEmpty(title))
            {
                s.AppendLine(title + "\n");
            }

            if (!string.IsNullOrEmpty(body))
            {
                s.AppendLine(body);
            }

            _messageText.text = string.Format("<color={0}>{1}</color>\n{2}",
                                                        _itemColor.ToRGBHex(),
                                                        s,
                                                        close);
        }
        else if (string.Equals(popupType, "UnlockContents"))
        {
            _messageText.text = body;
        }

        // A missing key leaves m_didOk null.
        m_didOk = parameters.GetValueOrDefault<Action>("did_ok", null);
    }

   

    public void SetData(DorteTor.Service.Param.Player recv_player, DorteTor.Service.Param.Currency recv_currencies, List<DorteTor.Service.Param.Item> items, List<DorteTor.Service.Param.PartnerInven> partnerInvens, List<DorteTor.Service.Param.Gift> gifts, int exp, List<DorteTor.Service.Param.SupplyBox> supplyBoxes)
    {
        _iconGift.gameObject.SetActive(true);
        _iconUnlock.gameObject.SetActive(false);

        // Level and tier are read before UpdatePlayer so that a level gained from this reward can
        // be detected.
        int beforeLevel = BF_DataManager.Instance.playerData.PlayerLevel.Value;
        int beforeTier = BF_DataManager.Instance.playerData.GetPlayerTier();

        PlayerViewModel playerVM = GameIoc.ViewModel.GetInstance<PlayerViewModel>();
        playerVM.UpdatePlayer(recv_player);

        // Read after the update. A reward that levels the player from 4 to 5 gives beforeLevel 4
        // and afterlevel 5.
        int afterlevel = BF_DataManager.Instance.playerData.PlayerLevel.Value;

        itemName = string.Empty;
        sb.Remove(0, sb.Length);
        sb.Length = 0;
        // A null list is skipped. Each entry is added to its view model, and a line such as "name
        // x3" is appended with the table name.
        if (items != null)
        {
            for (int i = 0; i < items.Count; i++)
            {
                GameIoc.InventoryViewModel.AddItem(items[i]);
                tb_Item item = TableData.Instance.GetItem(items[i].item_idx);

                itemName = item.GetName();
                sb.AppendFormat("{0} x{1}\n", itemName, items[i].count);
            }
        }

        if (partnerInvens != null)
        {
            for (int i = 0; i < partnerInvens.Count; i++)
            {
                GameIoc.PartnerViewModel.AddItem(partnerInvens[i]);
                tb_PartnerItem item = TableData.Instance.GetPartnerItem(partnerInvens[i].item_idx);

                itemName = item.GetName();
                sb.AppendFormat("{0} x{1}\n", itemName, partnerInvens[i].count);
            }
        }

        // A currency is listed only when its amount is positive, with the amount first, for
        // example "500 " followed by the coin's name.
        if (recv_currencies != null)
        {
            if (0 < recv_currencies.coin)
            {
                itemName = BF_App.Instance.GetConsumeItemName((int)eConsumeItemIndex.Coin);
                sb.AppendFormat("{0} {1}\n", recv_currencies.coin, itemName);
            }
            if (0 < recv_currencies.coral)
            {
                itemName = BF_App.Instance.GetConsumeItemName((int)eConsumeItemIndex.Fueltank);
                sb.AppendFormat("{0} {1}\n", recv_currencies.coral, itemName);
            }          
            if (0 < recv_currencies.pearl)
            {
                itemName = BF_App.Instance.GetConsumeItemName((int)eConsumeItemIndex.Pearl);
                sb.AppendFormat("{0} {1}\n", recv_currencies.pearl, itemName);
            }
            if (0 < recv_currencies.hook)
            {
                itemName = BF_App.Instance.GetConsumeItemName((int)eConsumeItemIndex.Hook);
                sb.AppendFormat("{0} {1}\n", recv_currencies.hook, itemName);
            }
        }

        if (0 < exp)
        {
            itemName = BF_App.Instance.GetConsumeItemName((int)eConsumeItemIndex.PlayerExp);
            sb.AppendFormat("{0} {1}\n", exp, itemName);
        }

        if (supplyBoxes != null)
        {
            for (int i = 0; i < supplyBoxes.Count; i++)
            {
                // Each box is added, then listed by its item table name and count.
                GameIoc.ViewModel.GetInstance<SupplyBoxViewModel>().AddSupplyBox(supplyBoxes[i]);
                tb_Item item = TableData.Instance.GetItem(supplyBoxes[i].item_idx);

                itemName = item.GetName();
                sb.AppendFormat("{0} x{1}\n", itemName, supplyBoxes[i].count);
            }
        }

        // The notification check runs once after all boxes are added, even when there were none.
        GameIoc.ViewModel.GetInstance<SupplyBoxViewModel>().CheckSupplyBoxNotification();

        string descText = BF_Localization.Instance.GetText("Popup_MailBox_ItemGet_Text", eTextCategory.Popup);
        // The coloured reward list sits above the localised description line.
        _messageText.text = string.Format("<color={0}>{1}</color>\n{2}",
                                                    _itemColor.ToRGBHex(),
                                                    sb.ToString(),
                                                    descText);

        if (beforeLevel < afterlevel)
        {
            // The level-up popup receives the level and tier from before the update.
            BF_PopupManager.PopupPlayerLevelUp(beforeLevel, beforeTier);
        }

    }


    public void OnBtnOk()
    {
        FlowNavigationHelper.Pop(this);
    }

    public override void Hide()
    {
        // Cleared after running, so a second Hide does not repeat the callback.
        m_didOk.CallSafe();
        m_didOk = null;

        base.Hide();
    }

    /// <summary>
    /// Called from an animation event to switch to the looping reward animation.
    /// </summary>
    public void CallFromAniEvent()
    {
        ani.Play("pop_reward_loop");
    }


}
