/*
 * Drives the partner fishing popup. On Show it fills a pooled stage list and, for the focused
 * stage, a pooled list of catches in progress followed by one Casting placeholder row. Rows talk
 * back through global MessageBroker messages subscribed in Awake: a stage change refills the catch
 * list, a finished catch removes its row, a casting adds a new placeholder, and a refresh redraws
 * the item counters. After every add or remove, the focused stage row's count is recomputed. Each
 * shop button closes the popup and opens the shop page once shop data has loaded.
 */
using System;
using BaseFrame;
using DorteTor.Service;
using DorteTor;
using DorteTor.Data;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace DorteTor
{
  public partial class PartnerFishingViewController : PopupViewController
  {
    [SerializeField]
    private DorteTor.PartnerFishingViewController.UIBind _uiBind;
    private SimplePrefabPool _stagePool;
    private SimplePrefabPool _fishingPool;
    private List<PartnerFishingStageListItem> _stageList;
    private List<PartnerFishingFishingListItem> _fishingList;
    private int _selectedStageIndex;
    private PartnerFishingViewModel _partnerFishingVm;
    /// <summary>
    /// Callback passed by the opener under "did_ok" and run after the popup hides.
    /// </summary>
    private System.Action m_didOk;

    private void Awake()
    {
      // The pools clone the inactive template rows, and AddStageList and AddFishing reparent the
      // spawned rows to the grids.
      this._stagePool = new SimplePrefabPool(this._uiBind.StageItem.transform.parent, this._uiBind.StageItem, 4);
      this._fishingPool = new SimplePrefabPool(this._uiBind.FishingGrid.transform.parent, this._uiBind.FishingItem, 4);
      this._stageList = new List<PartnerFishingStageListItem>();
      this._fishingList = new List<PartnerFishingFishingListItem>();
      this._stageList.Clear();
      this._fishingList.Clear();
      this._uiBind.StageItem.SetActive(false);
      this._uiBind.FishingItem.SetActive(false);
      this._uiBind.BlindClose.onClick.AddListener(this.OnClickClose);
      this._uiBind.Close.onClick.AddListener(this.OnClickClose);
      this._uiBind.BuyNeedle.onClick.AddListener(() =>
      {
        BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Tok);
        BaseFrame.Parameters parameters = FlowNavigationHelper.SpawnParam();
        parameters["shop_type"] = ShopType.Currency;
        parameters["tab_type"] = eCurrencyShopListType.Hook;
        this.StartCoroutine(this.RequestShopInfo(parameters));
        this.OnClickClose();
      });
      this._uiBind.BuyPartnerRod.onClick.AddListener(() =>
      {
        BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Tok);
        BaseFrame.Parameters parameters = FlowNavigationHelper.SpawnParam();
        parameters["shop_type"] = ShopType.Item;
        this.StartCoroutine(this.RequestShopInfo(parameters));
        this.OnClickClose();
      });
      this._uiBind.BuyDirectTicket.onClick.AddListener(() =>
      {
        BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Tok);
        BaseFrame.Parameters parameters = FlowNavigationHelper.SpawnParam();
        parameters["shop_type"] = ShopType.Item;
        this.StartCoroutine(this.RequestShopInfo(parameters));
        this.OnClickClose();
      });
      this._uiBind.AllCasting.onClick.AddListener(this.OnClickAllCasting);
      // Subscriptions go to the global broker, so any stage or catch row can drive this controller
      // without holding a reference to it.
      MessageBroker.Default.Receive<PartnerFishingViewController.ChangeStageMessage>().Subscribe(this.ChangeStage).AddTo(this);
      MessageBroker.Default.Receive<PartnerFishingViewController.FinishFishingMessage>().Subscribe(this.DeleteFishing).AddTo(this);
      MessageBroker.Default.Receive<PartnerFishingViewController.CastingMessage>().Subscribe(_ => this.MakeTempFishingListItem()).AddTo(this);
      MessageBroker.Default.Receive<PartnerFishingViewController.RefreshMessage>().Subscribe(_ => this.UpdateInformation()).AddTo(this);
    }

    /// <summary>
    /// Waits for the shop view model's info request. The shop page is pushed with the given
    /// parameters only on success; on failure nothing opens.
    /// </summary>
    private IEnumerator RequestShopInfo(BaseFrame.Parameters param)
    {
      WaitForResponse waitFor = GameIoc.ViewModel.GetInstance<ShopViewModel>().RequestShopInfo();
      yield return waitFor;
      if (!waitFor.IsSuccess())
        yield break;
      else
        FlowNavigationHelper.PushPage(ePageUi.Shop_Ui, param);
    }

    public override void Show(BaseFrame.Parameters parameters)
    {
      base.Show(parameters);
      // A missing "did_ok" entry leaves this null.
      this.m_didOk = parameters.GetValueOrDefault<System.Action>("did_ok", null, true);
      BF_Singleton_MonoBehaviour<TutorialManager>.Instance.CheckContentsTutorial(8);
      this._partnerFishingVm = GameIoc.ViewModel.GetInstance<PartnerFishingViewModel>();
      // The view model must be fetched before Setup, which reads it throughout.
      this.Setup();
    }

    public override void Hide()
    {
      base.Hide();
      this.m_didOk.CallSafe();
    }

    private void OnClickClose()
    {
      BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
      FlowNavigationHelper.Pop(this);
    }

    private void OnClickAllCasting()
    {
      this.StartCoroutine(this.AllCasting());
    }

    /// <summary>
    /// Casts, on the focused stage, each owned partner that is not fishing yet through the Casting
    /// row, one after another, each with that row's default hook multiple. A refused cast (no
    /// partner rod or hooks left) leaves the row in Casting and ends the run.
    /// </summary>
    private IEnumerator AllCasting()
    {
      PartnerDesc[] partners = GameIoc.PartnerViewModel.GetPartners();
      for (int i = 0; i < partners.Length; ++i)
      {
        int partnerIndex = partners[i].PartnerIndex;
        if (this._stageList.Exists(x => this._partnerFishingVm.GetFightingList(x.StageRecord.Index).Any(y => y.BitingInfo.partner_idx == partnerIndex)))
          continue;
        PartnerFishingFishingListItem casting = this._fishingList.Last();
        yield return casting.StartCoroutine(casting.Casting(i));
        if (casting.GetState() == PartnerFishingFightingState.Null)
          yield break;
      }
    }

    /// <summary>
    /// Order matters here. SetFirstStageList focuses row 0, and SetFishingList then relies on that
    /// focused row when it counts catches. At least one stage is required, since row 0 is read
    /// directly.
    /// </summary>
    private void Setup()
    {
      this._uiBind.Decription.text = BF_Singleton<BF_Localization>.Instance.GetText("PartnerFishing_Description", eTextCategory.PartnerFishing);
      this.UpdateInformation();
      this.SetFirstStageList();
      this.SetFishingList(this._stageList[0].StageRecord.Index);
    }

    /// <summary>
    /// The rod text is free over owned: with 5 rods owned and 2 in use, it reads "3/5".
    /// </summary>
    private void UpdateInformation()
    {
      InventoryViewModel inventoryInstance = GameIoc.InventoryViewModel;
      int itemCount = inventoryInstance.GetItemCount(BF_Define.PARTNER_FISHING_INSTANT_COMPLETION_ITEM_INDEX, (int)BF_Enum.eItemType.Material);
      this._uiBind.NeedleCount.text = GameIoc.PlayerViewModel.GetHook().ToString();
      this._uiBind.DirectTicketCount.text = itemCount.ToString();
      int num = inventoryInstance.GetItemCount(BF_Define.PARTNER_ROD_ITEM_INDEX, (int)BF_Enum.eItemType.Ticket);
      int partnerRodAmount = this._partnerFishingVm.GetUsedRodAmount();
      this._uiBind.PartnerRodCount.text = string.Format("{0}/{1}", num - partnerRodAmount, num);
    }

    /// <summary>
    /// Rebuilds the catch list for one stage. Every fighting entry gets a Fighting row, with its
    /// partner looked up by the bite's partner index, and then one Casting row is appended last.
    /// </summary>
    private void SetFishingList(int stageIndex)
    {
      this._selectedStageIndex = stageIndex;
      this._fishingPool.ForceDespawnAll();
      this._fishingList.Clear();
      PartnerFishingStageDesc fishing = this._partnerFishingVm.GetFishingStage(stageIndex);
      foreach (PartnerFishingFightingDesc fightingDesc in this._partnerFishingVm.GetFightingList(stageIndex))
      {
        tb_Partner record = tb_Partner.Manager.GetItemByIndex(fightingDesc.BitingInfo.partner_idx);
        this.AddFishing(fightingDesc, fishing, record, PartnerFishingFightingState.Fighting);
      }
      this.MakeTempFishingListItem();
    }

    /// <summary>
    /// The Casting row has no fighting data and shows the currently selected partner for the stage
    /// stored by SetFishingList.
    /// </summary>
    private void MakeTempFishingListItem()
    {
      PartnerFishingStageDesc fishingStage = this._partnerFishingVm.GetFishingStage(this._selectedStageIndex);
      tb_Partner record = GameIoc.PartnerViewModel.GetSelectedPartner().Item;
      this.AddFishing(null, fishingStage, record, PartnerFishingFightingState.Casting);
    }

    private void AddFishing(PartnerFishingFightingDesc fightingDesc, PartnerFishingStageDesc fishingDesc, tb_Partner partnerRecord, PartnerFishingFightingState state)
    {
      GameObject gameObject = this._fishingPool.Spawn(this._uiBind.FishingGrid.transform);
      gameObject.SetActive(true);
      PartnerFishingFishingListItem component = gameObject.GetComponent<PartnerFishingFishingListItem>();
      component.Setup(fightingDesc, fishingDesc, partnerRecord, state);
      this._fishingList.Add(component);
      // Each add recounts, so the focused stage row stays in step while the list is built.
      this.RefreshFishingCount();
    }

    /// <summary>
    /// Removes the finished row and returns it to the pool, then refreshes the focused stage count
    /// and the item counters.
    /// </summary>
    private void DeleteFishing(DorteTor.PartnerFishingViewController.FinishFishingMessage msg)
    {
      this._fishingList.Remove(msg.ListItem);
      this._fishingPool.Despawn(msg.ListItem.gameObject);
      this.RefreshFishingCount();
      this.UpdateInformation();
    }

    /// <summary>
    /// Each row's count comes from the view model's fighting count for its stage. The first stage
    /// is focused afterwards, which also writes its hook cost into the view model.
    /// </summary>
    private void SetFirstStageList()
    {
      this._stagePool.ForceDespawnAll();
      this._stageList.Clear();
      this._partnerFishingVm.GetFishingStages().ForEach<PartnerFishingStageDesc>((System.Action<PartnerFishingStageDesc>) (x =>
      {
        int count = this._partnerFishingVm.GetFightingCount(x.Stage.Index);
        this.AddStageList(x, count);
      }));
      this._stageList[0].SetFocus(true);
    }

    private void AddStageList(PartnerFishingStageDesc stageDesc, int count)
    {
      GameObject gameObject = this._stagePool.Spawn(this._uiBind.StageGrid.transform);
      gameObject.SetActive(true);
      PartnerFishingStageListItem component = gameObject.GetComponent<PartnerFishingStageListItem>();
      component.Setup(stageDesc, count);
      this._stageList.Add(component);
    }

    /// <summary>
    /// Unfocuses every row before focusing the clicked one, so exactly one row is Selected when
    /// RefreshFishingCount searches for it.
    /// </summary>
    private void ChangeStage(DorteTor.PartnerFishingViewController.ChangeStageMessage msg)
    {
      this._stageList.ForEach((System.Action<PartnerFishingStageListItem>) (x => x.SetFocus(false)));
      msg.ListItem.SetFocus(true);
      this.SetFishingList(msg.Stage.Index);
    }

    /// <summary>
    /// Counts rows in the Fighting or Result state and leaves out the Casting placeholder: two
    /// Fighting rows plus the placeholder give 2. A focused stage row must exist, because the row
    /// found is used directly.
    /// </summary>
    private void RefreshFishingCount()
    {
      this._stageList.Find(x => x.Selected).UpdateFishingCount(this._fishingList.Count(x =>
      {
        if (x.GetState() != PartnerFishingFightingState.Fighting)
          return x.GetState() == PartnerFishingFightingState.Result;
        return true;
      }));
    }

    [Serializable]
    private class UIBind
    {
      public Text Decription;
      public Text PartnerRodCount;
      public Text DirectTicketCount;
      public Text NeedleCount;
      public Button BuyNeedle;
      public Button BuyPartnerRod;
      public Button BuyDirectTicket;
      public Button AllCasting;
      public Button BlindClose;
      public Button Close;
      public GameObject StageGrid;
      public GameObject StageItem;
      public GameObject FishingGrid;
      public GameObject FishingItem;
    }

    /// <summary>
    /// Published by a stage row when it is clicked; ListItem is the row to focus.
    /// </summary>
    public struct ChangeStageMessage
    {
      public tb_Stage Stage;
      public PartnerFishingStageListItem ListItem;
    }

    /// <summary>
    /// Carries the catch row to remove from the list and return to the pool.
    /// </summary>
    public struct FinishFishingMessage
    {
      public PartnerFishingFishingListItem ListItem;
    }
  }
}
