/*
 * Runs one mailbox tab: it builds pooled rows newest first from a mail array and sends single or
 * tab-wide claims to the game server. A single claim sends the mail's idx, while a tab-wide claim
 * calls the items service on the first tab and the hooks service otherwise. On success the player,
 * inventory, partner and supply-box view models are updated. The shared mail list in
 * BF_DataManager is then replaced with the gifts the server returns, and _mailVC.SetData() is
 * called. A reward message is pushed to _messageSystem, before the list refresh for one mail and
 * after it for all mails.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using BaseFrame;

using DorteTor.Service;
using DorteTor.Service.Param;
using DorteTor;

using PathologicalGames;

public class MailItemSheetViewController : TabSheetView
{
    [SerializeField]
    private MailViewController _mailVC;

    [SerializeField]
    private RectTransform _contents;

    [SerializeField]
    private GameObject _listItemPrefab;

    [SerializeField]
    private GameObject _noItemObj;

    [SerializeField]
    private Image _noticeImage;

    [SerializeField]
    private SpawnPool _pool;

    [SerializeField]
    private Button _receiveAllButton;

    [SerializeField]
    private MailReceiveMessageSystem _messageSystem;

    private const int GiftBoxBeginIndex = 6401;
    private const int GiftBoxEndIndex = 6499;
	/// <summary>
	/// Rows currently spawned from the pool, kept so Initialize can despawn them and receive-all
	/// can read their mail data.
	/// </summary>
	private readonly List<Transform> _itemTransList = new List<Transform>();

    private void Awake()
    {
        // The template stays inactive; each spawned copy is switched on in AddItem.
        _listItemPrefab.SetActive(false);
        _receiveAllButton.onClick.AddListener(OnClickReceiveAll);
    }

    /// <summary>
    /// Despawns the previous rows first, so calling it again after a refresh rebuilds the list
    /// instead of adding to it.
    /// </summary>
    public void Initialize(MailDataInfo[] mails)
    {
        _itemTransList.ForEach(x => _pool.Despawn(x));
        _itemTransList.Clear();

        if (mails == null || mails.Length == 0)
        {
            SetNoItem(true);
            return;
        }

        SetNoItem(false);

        // Newest sendTime first; mails with equal times keep their input order because
        // OrderByDescending is a stable sort.
        var sequencedMails = mails.OrderByDescending(x => x.sendTime);
        foreach (var item in sequencedMails)
        {
            AddItem(item);
        }
    }

    /// <summary>
    /// The notice image and the receive-all button are the opposite of the empty state, so an empty
    /// tab cannot start a receive-all.
    /// </summary>
    private void SetNoItem(bool active)
    {
        _noItemObj.SetActive(active);
		_noticeImage.gameObject.SetActive(!active);
        _receiveAllButton.interactable = !active;
    }

    private void AddItem(MailDataInfo _mailInfo)
    {
        var item = _pool.Spawn(_listItemPrefab, _contents);
        item.gameObject.SetActive(true);
        item.localPosition = Vector3.zero;
        // The row was just added to _contents, so childCount - 1 is its position among the
        // children, which names it and picks its background stripe.
        item.name = string.Format("Item ({0})", _contents.childCount - 1);
        _itemTransList.Add(item);

        var controller = item.GetComponent<MailItemScrollItemViewController>();
        controller.SetMailDataInfo(_contents.childCount - 1, _mailInfo, OnClickReceive);
    }

    private void OnClickReceive(Transform targeTransform, MailDataInfo _mailInfo)
    {
        // With no server connection the click does nothing, and only a successful response changes
        // any state.
        if (BF_App.Instance.IsConnectServer())
        {
            var service = GiftReceiveService.Spawn();

            GiftReceiveService.RequestContext context = service.Context;
            context.gift_idx = _mailInfo.idx;
            service.Request().OnSuccess(res =>
            {
                GameIoc.ViewModel.GetInstance<PlayerViewModel>().UpdatePlayer(res.player);
                GameIoc.ViewModel.GetInstance<InventoryViewModel>().UpdateItems(res.recv_items, (int) InventoryEvent.Get);
                if (res.recv_partner_invens != null)
                {
                    for(int i = 0 ; i < res.recv_partner_invens.Count ; i++)
                    {
                        GameIoc.PartnerViewModel.AddItem(res.recv_partner_invens[i]);
                    }
                }

                if (res.recv_supply_box != null)
                {
                    for(int i = 0 ; i < res.recv_supply_box.Count ; i++)
                    {
                        GameIoc.ViewModel.GetInstance<SupplyBoxViewModel>().AddSupplyBox(res.recv_supply_box[i]);
                    }
                }

                // res.gifts is the mail list the server returns after the claim, and it replaces
                // the local list.
                CallBackServerGiftReceiveInfo(targeTransform, _mailInfo, res.gifts);
            });
        }
    }

    private void OnClickReceiveAll()
    {
        // The listener can be registered on a sheet that is not active, so an inactive sheet
        // ignores the click.
        if(false == gameObject.activeSelf)
        {
            return;
        }
		var _mailDataInfoList = _itemTransList.Select(x => x.GetComponent<MailItemScrollItemViewController>().mailDataInfo).ToList();
		// The first tab claims mails whose item index is not 6001, and the other tab claims mails
		// whose index is 6001.
		bool isNormalMail = _mailVC.TabViews[0].tab.isOn;
		if (isNormalMail)
		{
			_mailDataInfoList = _mailDataInfoList.FindAll(x => x.itemIndex != 6001);
		}
		else
		{
			_mailDataInfoList = _mailDataInfoList.FindAll(x => x.itemIndex == 6001);
		}
		
		// With nothing matching this tab, no request is sent.
		if (_mailDataInfoList.Count == 0)
		{
			return;
		}

        if (BF_App.Instance.IsConnectServer())
        {
            if (isNormalMail)
            {
                // The request carries no mail ids, so which mails are claimed is left to the
                // service.
                var service = GiftReceiveAllItemsService.Spawn();
                service.Request().OnSuccess(res =>
                {
                    CallBackServerGiftReceiveAllInfo(res.player, 
														res.recv_currencies, 
														res.recv_items, 
														res.recv_partner_invens, 
														res.recv_exp, 
														res.recv_supply_box, 
														res.gifts);
                });
            }
            else
            {
                var service = GiftReceiveAllHooksService.Spawn();
                service.Request().OnSuccess(res =>
                {
                    // This response supplies no supply-box list, so null is passed and that update
                    // step is skipped.
                    CallBackServerGiftReceiveAllInfo(res.player, 
														res.recv_currencies, 
														res.recv_items, 
														res.recv_partner_invens, 
														res.recv_exp, 
														null, 
														res.gifts);
                });
            }
        }
    }

    private bool IsGiftBoxIndex(int itemId)
    {
        return GiftBoxBeginIndex <= itemId && itemId <= GiftBoxEndIndex;
    }

	/// <summary>
	/// Clears listeners before adding, so the listener from Awake is not doubled each time the
	/// sheet is shown.
	/// </summary>
	public void OnActiveSheet()
	{
		SetNoItem(_itemTransList.Count == 0);
		_receiveAllButton.onClick.RemoveAllListeners();
		_receiveAllButton.onClick.AddListener(OnClickReceiveAll);
	}

    private void CallBackServerGiftReceiveInfo(Transform targeTransform, MailDataInfo _mailInfo, List<Gift> _gifts)
    {
        OnCompleteServerResponseGiftReceive(targeTransform, _mailInfo, _gifts);
    }
    
    /// <summary>
    /// Pushes the single-mail message, then rebuilds the shared mail list from the server's gifts,
    /// then refreshes the view.
    /// </summary>
    private void OnCompleteServerResponseGiftReceive(Transform targeTransform, MailDataInfo _mailInfo, List<Gift> _gifts)
    {
        _messageSystem.PushMessage(_mailInfo);
        BF_Singleton<BF_DataManager>.Instance.mailData.ClearMailDataInfoList();
        for (int i = 0; i < _gifts.Count ; i++)
        {
            BF_Singleton<BF_DataManager>.Instance.mailData.AddMailDataInfo(_gifts[i]);
        }

        _mailVC.SetData();
    }

    /// <summary>
    /// Applies every returned reward to its view model, replaces the mail list, refreshes the view,
    /// and only then shows the summary popup.
    /// </summary>
    private void CallBackServerGiftReceiveAllInfo(	DorteTor.Service.Param.Player player, 
													Currency recv_currencies,
                                        			List<Item> items,
													List<PartnerInven> partnerInvens,
                                        			int exp,
													List<SupplyBox> supplyboxes,
                                        			List<Gift> gifts)
    {
		GameIoc.ViewModel.GetInstance<PlayerViewModel>().UpdatePlayer(player);
		GameIoc.ViewModel.GetInstance<InventoryViewModel>().UpdateItems(items, (int) InventoryEvent.Get);
		
		if (partnerInvens != null)
		{
			for(int i = 0 ; i < partnerInvens.Count ; i++)
			{
				GameIoc.PartnerViewModel.AddItem(partnerInvens[i]);
			}
		}

		if (supplyboxes != null)
		{
			for(int i = 0 ; i < supplyboxes.Count ; i++)
			{
				GameIoc.ViewModel.GetInstance<SupplyBoxViewModel>().AddSupplyBox(supplyboxes[i]);
			}
		}

        BF_Singleton<BF_DataManager>.Instance.mailData.ClearMailDataInfoList();
        for (int i = 0; i < gifts.Count ; i++)
        {
            BF_Singleton<BF_DataManager>.Instance.mailData.AddMailDataInfo(gifts[i]);
        }
		
		_mailVC.SetData();
        OnCompleteServerResponseGiftReceiveAll(recv_currencies, items, partnerInvens, exp, supplyboxes);
    }

    private void OnCompleteServerResponseGiftReceiveAll(Currency recv_currencies, List<Item> items, List<PartnerInven> partnerInvens, int exp, List<SupplyBox> supplyboxes)
    {
        _messageSystem.PushAllMessage(recv_currencies, items, partnerInvens, exp, supplyboxes);
    }
}
