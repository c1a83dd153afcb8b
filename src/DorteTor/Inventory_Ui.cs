/*
 * Runs the inventory screen. Show fetches the view model, registers messenger handlers and spawns
 * a pooled rod container under rodParent. It then fills the tab buttons, the equipment slots and
 * the looping scroll list, and can push a quick-equipment popup. The filtered item list lives in
 * the view model: DictionaryToList asks it to list the current tab and copies the count into
 * scroll.totalCount before the list is refilled or cleared. Messenger messages and popup did_ok
 * callbacks come back into the refresh and item-popup methods. Hide unregisters every handler,
 * hides the rod container, clears the top title and invokes the did_ok callback given to Show, so
 * Show must run before the other members are used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BaseFrame;
using Object = UnityEngine.Object;

namespace DorteTor
{
    public partial class Inventory_Ui : IBaseUi
    {
        /// <summary>
        /// Carries a tab index; the handler registered in Show passes it to SetTabNewMark so only
        /// that tab's new-item icon is recomputed.
        /// </summary>
        public struct SetTabNewMarkMessage
        {
            public int tapType;

            public SetTabNewMarkMessage(int index)
            {
                tapType = index;
            }
        }

        /// <summary>
        /// Carries an index into the view model's current filtered list; the handler in Show sends
        /// it to OnBtnSelectFromUnit, which picks a popup from the item's slot type.
        /// </summary>
        public struct SelectItemFromUnitMessage
        {
            public int index;

            public SelectItemFromUnitMessage(int index)
            {
                this.index = index;
            }
        }

        /// <summary>
        /// Equipment slot icons indexed by item type minus one, so slot type 1 is element 0;
        /// SetAllEquipItemInfo indexes up to EQUIP_LIST_MAX entries, so the array needs at least
        /// that many.
        /// </summary>
        [SerializeField]
        private AtlasImage[] _equipIcons;

        [SerializeField]
        private ContentsUnLockInfo contentsUnLockInfo;

        [SerializeField]
        private LoopHorizontalScrollRect scroll;

        [SerializeField]
        private Transform rodParent;

        /// <summary>
        /// Durability text colours: element 0 for durability above 3, element 1 for durability up
        /// to 3, element 2 for zero, so at least three entries are needed.
        /// </summary>
        [SerializeField]
        private Color[] durabilityColor;

        /// <summary>
        /// Spawned from the pool in Show; OnForeground, OnBackground, Hide and RefreshInventoryAll
        /// all dereference it, so they rely on Show having run first.
        /// </summary>
        private FF_RodContainer rodContainer;

        /// <summary>
        /// Taken from Show's "did_ok" parameter and invoked through CallSafe in Hide.
        /// </summary>
        private Action m_didOk;
        /// <summary>
        /// Last item sent to the info popup; a SelectItemMessage reopens the popup for this same
        /// item.
        /// </summary>
        private ItemInfo selectedItemInfo;
        /// <summary>
        /// Tab index currently listed; OnBtnSetListType compares against it to skip reloads, and
        /// DictionaryToList casts it to eInventoryListType for the view model.
        /// </summary>
        private int nowListType;

        private InventoryViewModel _inventoryViewModel;

        #region Hierarchy

        /// <summary>
        /// The Init calls build the Buttons, Labels, Sprites and Textures lookups that every other
        /// method indexes by object name, so they must run before Show; the unlock info object must
        /// carry a Button component.
        /// </summary>
        private void Awake()
        {
            InitInternalButton();
            InitInternalLabel();
            InitInternalSprite();
            InitInternalTexture();
            contentsUnLockInfo.GetComponent<Button>().onClick.AddListener(OnBtnTradeItem);
        }

        public override void OnForeground(string closedName)
        {
            // Another page may have replaced the shared top-menu title while covering this one, so
            // it is set again on return.
            SetUiTitle();

            base.OnForeground(closedName);

            // Only a return from the shop page reloads the list and re-runs the quick-equipment
            // check.
            if (closedName.Equals(ePageUi.Shop_Ui.ToString()))
            {
                RefreshInventoryList();

                //! 인벤토리 클릭전 메뉴클릭 <-인벤토리->
                CheckQuickEquipment();
            }

            // Mirrors OnBackground: the rod container is shown again whenever the closed entry's
            // name ends in "_Ui".
            if (closedName.EndsWith("_Ui"))
                rodContainer.SetActive(true);
        }

        /// <summary>
        /// Hides the rod container only when the covering entry's name ends in "_Ui", such as
        /// "Shop_Ui"; entries named otherwise leave it visible.
        /// </summary>
        public override void OnBackground(string foregroundName)
        {
            base.OnBackground(foregroundName);

            if (foregroundName.EndsWith("_Ui"))
                rodContainer.SetActive(false);
        }

        /// <summary>
        /// Order matters here: the view model must be fetched before SetData and
        /// SetAllEquipItemInfo, and the rod container must exist before anything toggles it. All
        /// handlers are registered with this as owner so the single Unregister(this) in Hide
        /// removes them together.
        /// </summary>
        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            m_didOk = parameters.GetValueOrDefault<Action>("did_ok");

            SetUiTitle();
            SetUiSound(true);

            _inventoryViewModel = GameIoc.ViewModel.GetInstance<InventoryViewModel>();

            GameMessenger.Instance.Register<RefreshAllMessage>(this, msg =>
            {
                RefreshInventoryAll();
            });

            GameMessenger.Instance.Register<SetTabNewMarkMessage>(this, msg =>
            {
                SetTabNewMark(msg.tapType);
            });
            GameMessenger.Instance.Register<SelectItemMessage>(this, msg =>
            {
                SetPopupSelectedItemInfo();
            });
            GameMessenger.Instance.Register<SelectItemFromUnitMessage>(this, msg =>
            {
                OnBtnSelectFromUnit(msg.index);
            });

            // Places the page at its parent's origin at unit scale before any content is filled.
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;

            // Takes a "RodContainer" object from the pool's Object category, shows it and
            // re-parents it under rodParent with its local transform reset.
            rodContainer = BF_PoolManager.Instance.SpawnObject(BF_PoolManager.ePoolMgrCategory.Object, "RodContainer", true).GetComponent<FF_RodContainer>();
            rodContainer.SetActive(true);
            rodContainer.transform.SetParentLocalReset(rodParent);

            SetData();
            SetAllEquipItemInfo();
            SetAddSlotButton();
            contentsUnLockInfo.SetData();

            // Runs after the page is fully filled so the quick-equipment popup opens on top of a
            // complete inventory.
            CheckQuickEquipment();

            //! 콘텐츠 튜토리얼
            BF_Singleton_MonoBehaviour<TutorialManager>.Instance.CheckContentsTutorial((int)eContentsType.INVENTORY);
        }

        /// <summary>
        /// Asks the view model for one quick-equip candidate per fishing slot: rod, line, reel and
        /// lure. If at least one is non-null, a single popup receives all four, with the empty
        /// slots passed as null.
        /// </summary>
        private void CheckQuickEquipment()
        {
            var fishingRod = GameIoc.InventoryViewModel.GetItemInfoForQuickEquipment((int)BF_Enum.eItemType.Fishing1_Rod);
            var fishingLine = GameIoc.InventoryViewModel.GetItemInfoForQuickEquipment((int)BF_Enum.eItemType.Fishing2_Line);
            var fishingReel = GameIoc.InventoryViewModel.GetItemInfoForQuickEquipment((int)BF_Enum.eItemType.Fishing3_Reel);
            var fishingLure = GameIoc.InventoryViewModel.GetItemInfoForQuickEquipment((int)BF_Enum.eItemType.Fishing4_Lure);

            if (fishingRod != null || fishingLine != null || fishingReel != null || fishingLure != null)
            {
                var uiPopup = FlowNavigationHelper.PushPopup<Popup_QuickEquipment>(ePopupUi.Popup_QuickEquipment);
                uiPopup.Open(fishingRod, fishingLine, fishingReel, fishingLure);
            }
        }

        private void SetUiBg()
        {

        }

        /// <summary>
        /// The add-slot button is hidden once player data reports the slot count at its maximum,
        /// and shown otherwise.
        /// </summary>
        private void SetAddSlotButton()
        {
            //! 완료시 비활성처리
            Buttons["Button_AddSlot"].gameObject.SetActive(!BF_DataManager.Instance.playerData.IsMaxInventorySlot());
        }

        /// <summary>
        /// Clears every equipment slot back to its default icon with empty labels and hidden rarity
        /// textures, then writes each equipped item into the slot named by its itemType. The object
        /// suffix equals the type value and the icon index is the type minus one; for example
        /// itemType 3 writes _equipIcons[2], "Text_Durability_3" and "IconBg_3". It finally toggles
        /// the set background for the four fishing slots.
        /// </summary>
        private void SetAllEquipItemInfo()
        {
            //! 비우기
            for (int i = 0; i < (int)eUiListItemType.EQUIP_LIST_MAX; i++)
            {
                // Slot i shows the default icon for type i + 1, matching the type-minus-one
                // indexing used below.
                _equipIcons[i].spriteName = ResourceHelper.DefaultEquipIconSpriteName((BF_Enum.eItemType)(i + 1));
            }

            for (int i = 0; i < (int)eUiListItemType.EQUIP_LIST_MAX; i++)
            {
                // Reinforce widgets are touched only for the first four slots; durability labels
                // and rarity textures are cleared for every slot.
                if (i < 4)
                {
                    Sprites["Reinforce_bg_" + (i + 1)].gameObject.SetActive(false);
                    Labels["Text_Reinforce_" + (i + 1)].text = string.Empty;
                }
                Labels["Text_Durability_" + (i + 1)].text = string.Empty;

                Textures["IconBg_" + (i + 1)].gameObject.SetActive(false);
                Textures["IconFrame_" + (i + 1)].gameObject.SetActive(false);
            }

            List<ItemInfo> equipItemList = _inventoryViewModel.GetEquipItemList();
            for (int i = 0; i < equipItemList.Count; i++)
            {
                ItemInfo itemInfo = equipItemList[i];
                _equipIcons[itemInfo.itemType - 1].spriteName = ResourceHelper.ItemSpriteName(itemInfo.itemType, itemInfo.itemIndex);

                string sDurabilityColor = string.Empty;
                // Zero uses element 2 and 1 to 3 use element 1; anything larger uses element 0.
                // For example durability 2 gets durabilityColor[1], and a negative value also
                // lands in the middle branch.
                if (itemInfo.durability == 0)
                {
                    // 위험
                    sDurabilityColor = durabilityColor[2].ToRGBHex();
                }
                else if (itemInfo.durability <= 3)
                {
                    // 주의
                    sDurabilityColor = durabilityColor[1].ToRGBHex();
                }
                else
                {
                    // 정상
                    sDurabilityColor = durabilityColor[0].ToRGBHex();
                }

                // The four fishing gear types show "+N" and "current/max"; other types show "x"
                // followed by the coloured durability, used as a count. For example a rod with
                // reinforce 2 and durability 5 of 10 shows "+2" and "<color=…>5</color>/10".
                if (itemInfo.itemType == (int)BF_Enum.eItemType.Fishing1_Rod ||
                    itemInfo.itemType == (int)BF_Enum.eItemType.Fishing2_Line ||
                    itemInfo.itemType == (int)BF_Enum.eItemType.Fishing3_Reel ||
                    itemInfo.itemType == (int)BF_Enum.eItemType.Fishing4_Lure)
                {
                    string sReinforce = string.Empty;
                    if (0 < itemInfo.reinforceCount)
                    {
                        sReinforce = string.Format("+{0}", itemInfo.reinforceCount);
                    }
                    Sprites["Reinforce_bg_" + itemInfo.itemType].gameObject.SetActive(0 < itemInfo.reinforceCount);
                    Labels["Text_Reinforce_" + itemInfo.itemType].text = sReinforce;

                    // The durability label stays empty when maxDurability is zero or less.
                    if (0 < itemInfo.maxDurability)
                    {
                        Labels["Text_Durability_" + itemInfo.itemType].text = string.Format("<color={0}>{1}</color>/{2}", sDurabilityColor, itemInfo.durability, itemInfo.maxDurability);
                    }
                }
                else
                {
                    if (0 < itemInfo.maxDurability)
                    {
                        Labels["Text_Durability_" + itemInfo.itemType].text = string.Format("x<color={0}>{1}</color>", sDurabilityColor, itemInfo.durability);
                    }
                }

                Textures["IconBg_" + itemInfo.itemType].gameObject.SetActive(true);
                Textures["IconBg_" + itemInfo.itemType].texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, itemInfo.itemRarity);

                Textures["IconFrame_" + itemInfo.itemType].gameObject.SetActive(true);
                Textures["IconFrame_" + itemInfo.itemType].texture = BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Frame, itemInfo.itemRarity);
            }

            // Each of the four fishing slots shows its set background when item data reports an
            // equipped set for that type.
            bool isActive = false;
            for (int i = 0; i < 4; ++i)
            {
                isActive = BF_Singleton<BF_DataManager>.Instance.itemData.CheckEquipItemSet((BF_Enum.eItemType)(i + 1));
                Sprites["Image_SetBg_" + (i + 1)].gameObject.SetActive(isActive);
            }

        }

        /// <summary>
        /// Shows held items over owned slots, for example "37/50".
        /// </summary>
        private void SetTotalItemCount()
        {
            int totalItemCount = _inventoryViewModel.GetTotalItemCount();
            Labels["Text_TotalItemCount"].text = string.Format("{0}/{1}", totalItemCount, BF_DataManager.Instance.playerData.GetInventorySlotCount());
        }

        /// <summary>
        /// Shows the "on" button for the saved tab and the "off" button for every other tab,
        /// refreshes each tab's new mark, records the tab in nowListType and rebuilds the scroll
        /// list from it.
        /// </summary>
        private void SetData()
        {
            // 리스트타입 세팅
            for (int i = 0; i < (int)eUiTabType.MAX; i++)
            {
                // 탭 GameObject의 Name을 Index와 Sync하여 하드코딩하도록 제작함
                if (BF_Singleton<BF_DataManager>.Instance.selectInventoryListType == i)
                {
                    Buttons["Button_Tab_on_" + i].gameObject.SetActive(true);
                    Buttons["Button_Tab_off_" + i].gameObject.SetActive(false);
                }
                else
                {
                    Buttons["Button_Tab_on_" + i].gameObject.SetActive(false);
                    Buttons["Button_Tab_off_" + i].gameObject.SetActive(true);
                }

                SetTabNewMark(i);
            }
            nowListType = BF_Singleton<BF_DataManager>.Instance.selectInventoryListType;

            DictionaryToList();

            // Refill when the filtered list has entries and clear otherwise, so an empty tab shows
            // no leftover cells.
            if (0 < _inventoryViewModel.GetItemCount())
            {
                scroll.RefillCells();
            }
            else
            {
                scroll.ClearCells();
            }
        }

        #region PARSE
        /// <summary>
        /// Updates the count label, has the view model filter by the current tab, then sets
        /// scroll.totalCount from the filtered count; the callers refill cells only after this has
        /// set the count.
        /// </summary>
        private void DictionaryToList()
        {
            SetTotalItemCount();
            _inventoryViewModel.ListUp((eInventoryListType)nowListType);
            scroll.totalCount = _inventoryViewModel.GetItemCount();
        }
        #endregion

        #region BUTTON
        /// <summary>
        /// 리스타입(필터링) 버튼 
        /// </summary>
        public void OnBtnSetListType(int _listType)
        {
            // Pressing the already active tab returns early with no sound or reload. The choice is
            // saved in the data manager, and SetData reads it back from there.
            if (nowListType == _listType) return;

            BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Tab);

            BF_Singleton<BF_DataManager>.Instance.selectInventoryListType = _listType;
            SetData();
        }

        private void RefreshTabNewMark()
        {
            for (int i = 0; i < (int)eUiTabType.MAX; ++i)
            {
                SetTabNewMark(i);
            }
        }

        /// <summary>
        /// The STACK and BOX tabs use their own view-model checks; every other tab index maps to
        /// item type index + 1, so tab 0 checks type 1.
        /// </summary>
        public void SetTabNewMark(int _tabType)
        {
            if (_tabType == (int)eUiTabType.STACK)
            {
                Sprites["Icon_new_" + _tabType].gameObject.SetActive(GameIoc.InventoryViewModel.IsExistNewHaveStackItem());
            }
            else if (_tabType == (int)eUiTabType.BOX)
            {
                Sprites["Icon_new_" + _tabType].gameObject.SetActive(GameIoc.InventoryViewModel.IsExistNewHaveCapsuleItem());
            }
            else
            {
                Sprites["Icon_new_" + _tabType].gameObject.SetActive(GameIoc.InventoryViewModel.IsExistNewHaveItem(_tabType + 1));
            }
        }

        /// <summary>
        /// Updates tab marks and list contents only; the equipment slots and the rod container are
        /// left alone, unlike RefreshInventoryAll.
        /// </summary>
        public void RefreshInventoryList()
        {
            RefreshTabNewMark();

            DictionaryToList();

            if (0 < _inventoryViewModel.GetItemCount())
            {
                scroll.RefillCells();
            }
            else
            {
                scroll.ClearCells();
            }
        }

        /// <summary>
        /// Handler for RefreshAllMessage; it also redraws the rod container, so it needs Show to
        /// have spawned it.
        /// </summary>
        public void RefreshInventoryAll()
        {
            SetAllEquipItemInfo();

            RefreshInventoryList();

            rodContainer.RefreshAll();
        }

        /// <summary>
        /// The trade popup gets RefreshInventoryList as its did_ok callback, so calling that
        /// callback reloads the list.
        /// </summary>
        public void OnBtnTradeItem()
        {
            var param = FlowNavigationHelper.SpawnParam();
            param[BF_Enum.eFuncParamKey.did_ok.ToString()] = new Action(RefreshInventoryList);

            FlowNavigationHelper.PushPopup(ePopupUi.Popup_ItemTrade, param);
        }

        public void OnBtnShop()
        {
            var param = FlowNavigationHelper.SpawnParam();
            StartCoroutine(RequestShopInfo(param));
        }

        /// <summary>
        /// Waits on the shop-info request inside a coroutine on this component and pushes the shop
        /// page only when the request succeeds; on failure nothing opens.
        /// </summary>
        private IEnumerator RequestShopInfo(Parameters param)
        {
            var waitFor = GameIoc.ViewModel.GetInstance<ShopViewModel>().RequestShopInfo();
            yield return waitFor;

            if (waitFor.IsSuccess())
            {
                FlowNavigationHelper.PushPage(ePageUi.Shop_Ui, param);
            }
        }

        public void OnBtnClose()
        {
            FlowNavigationHelper.Pop(this);
        }

        /// <summary>
        /// Handlers are removed first so later messages do not reach this page; the did_ok callback
        /// is invoked before base.Hide.
        /// </summary>
        public override void Hide()
        {
            GameMessenger.Instance.Unregister(this);
            SetUiSound(false);

            rodContainer.SetActive(false);

            BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.topInfo.SetTopMenuTitle(string.Empty);

            m_didOk.CallSafe();

            base.Hide();
        }

        private void SetUiTitle()
        {
            BF_Singleton_MonoBehaviour<BF_UiManager>.Instance.topInfo.SetTopMenuTitle(BF_Singleton<BF_Localization>.Instance.GetText("Common_Inventory", eTextCategory.Common));
        }

        /// <summary>
        /// Acts only in the InGame scene: it always stops the current BGM, and on show starts
        /// "BGM_Theme_" followed by the selected partner's index; on hide it only stops.
        /// </summary>
        private void SetUiSound(bool _onOff)
        {
            if (SceneManager.GetActiveScene().name == eScene.InGame.ToString())
            {
                BF_Singleton<BF_Sound>.Instance.JustStopNowBgm();
                if (_onOff)
                {
                    BF_Singleton<BF_Sound>.Instance.PlayBgm("BGM_Theme_" + GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex);
                }
            }
        }

        /// <summary>
        /// Does nothing when no item of that type is equipped.
        /// </summary>
        public void OnBtnEquipInfoItem(int _itemType)
        {
            ItemInfo itemInfo = _inventoryViewModel.GetEquipItemByType(_itemType);
            if (itemInfo != null)
            {
                SetPopupItemInfo(itemInfo);
            }
        }

        /// <summary>
        /// Looks up the item by index in the current filtered list; slot types 0 and 1 open the
        /// item info popup, 3 opens slot purchase, and any other value is ignored.
        /// </summary>
        public void OnBtnSelectFromUnit(int _listIndex)
        {
            ItemInfo itemInfo = _inventoryViewModel.GetItemByIndex(_listIndex);
            switch (itemInfo.inventorySlotType)
            {
                case 0:
                case 1:
                    SetPopupItemInfo(itemInfo);
                    break;

                case 3:
                    OnBtnAddSlot();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The purchase popup receives CallBackAddSlot as its did_ok callback.
        /// </summary>
        public void OnBtnAddSlot()
        {
            BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Tok);

            var param = FlowNavigationHelper.SpawnParam();
            param[BF_Enum.eFuncParamKey.did_ok.ToString()] = new Action(CallBackAddSlot);

            FlowNavigationHelper.PushPopup(ePopupUi.Popup_InventorySlotBuy, param);
        }

        /// <summary>
        /// After a purchase, updates the add-slot button, the count label and the list in that
        /// order, then opens the result message popup.
        /// </summary>
        private void CallBackAddSlot()
        {
            SetAddSlotButton();
            SetTotalItemCount();
            RefreshInventoryList();

            // 결과 알림
            int slotTimes = BF_Singleton<BF_DataManager>.Instance.playerData.GetInventorySlotAddTimes();
            string message = BF_Singleton<BF_Localization>.Instance.GetText("Common_Result_Buy_Slot");
            BF_PopupManager.OpenPopupLobby(ePopupType.ButtonType0, message, string.Empty);
        }

        #endregion

        private void SetPopupEquipItemInfo(int _itemType)
        {
            ItemInfo itemInfo = GameIoc.InventoryViewModel.GetEquipItemByType(_itemType);
            if (itemInfo != null)
            {
                SetPopupItemInfo(itemInfo);
            }
            else
            {

            }
        }

        /// <summary>
        /// Stores the item before opening so a later SelectItemMessage can reopen the popup for it;
        /// the popup uses the Inventory button layout.
        /// </summary>
        private void SetPopupItemInfo(ItemInfo _itemInfo)
        {
            selectedItemInfo = _itemInfo;
            Popup_CommonItemInfo popup = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo);
            popup.Open(_itemInfo, eCommonItemInfo_ButtonType.Inventory);
        }

        /// <summary>
        /// Passes selectedItemInfo as it stands, which is null until an item has been opened once.
        /// </summary>
        public void SetPopupSelectedItemInfo()
        {
            SetPopupItemInfo(selectedItemInfo);
        }
        #endregion
    }
}
