/*
 * Offers a one-click equip of up to four items in the fixed order rod, reel, lure, line. Open
 * stores the items and their uids and fills the selection rows. OnBtnQuickEquipment sends the four
 * uids to ChangeItemService, or skips the request when there is no server connection. SetSuccess
 * then switches to the result view, refreshes the inventory and invokes the callback.
 */
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    public class Popup_QuickEquipment : PopupViewController
    {
        [SerializeField]
        GameObject QuickEquipObj;
        [SerializeField]
        GameObject ResultObj;
        [SerializeField]
        Text textInfo;

        [SerializeField]
        QuickEquipmentItemListUnit[] itemList;
        [SerializeField]
        QuickEquipmentResultListUnit[] resultAbilityList;


        System.Action m_didOk;

        /// <summary>
        /// Indexes 0 to 3 follow the order of Open's parameters and match the four user_item_idx
        /// fields in the request.
        /// </summary>
        ItemInfo[] items = new ItemInfo[4]; //보유 아이템 정보
        int[] itemsUid = new int[4];        //장착할 아이템 고유 번호

        //------------------------------------------------------------------------------------
        // public 함수
        //------------------------------------------------------------------------------------
        public void Open(ItemInfo _rod, ItemInfo _reel, ItemInfo _lure, ItemInfo _line, System.Action _didOk = null)
        {
            QuickEquipObj.SetActive(true);
            ResultObj.SetActive(false);
            items[0] = _rod;
            items[1] = _reel;
            items[2] = _lure;
            items[3] = _line;
            for(int i = 0; i < items.Length; i++)
            {
                if(items[i] == null )
                {
                    // A uid of 0 marks an empty slot. It is sent as-is in the request, and
                    // SetSuccess uses it to hide that result row.
                    itemsUid[i] = 0;
                    itemList[i].SetActive(false);
                }
                else
                {
                    itemsUid[i] = items[i].itemUId;
                    itemList[i].SetData(items[i]);
                }
            }

            string str = BF_Localization.Instance.GetText("Popup_ImmediateMount_Info", eTextCategory.Popup);
            textInfo.text = str;

            m_didOk = _didOk;
            Show(null);
        }

        //닫기
        public void OnBtnClose()
        {
            BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
            FlowNavigationHelper.Pop(this);
        }

        //바로 장착하기
        public void OnBtnQuickEquipment()
        {
            BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();

            // Offline play skips the server request and shows the result view directly.
            if(BF_App.Instance.IsConnectServer() == true)
            {
                ChangeItemService request = ChangeItemService.Spawn();
                request.Context.user_item_idx_1 = itemsUid[0];
                request.Context.user_item_idx_2 = itemsUid[1];
                request.Context.user_item_idx_3 = itemsUid[2];
                request.Context.user_item_idx_4 = itemsUid[3];
                // SetSuccess runs only on success; on failure, the popup stays in its selection
                // view.
                request.Request().OnSuccess(_ =>
                {
                    SetSuccess();
                });
            }
            else
            {
                SetSuccess();
            }           
        }
        void SetSuccess()
        {
            QuickEquipObj.SetActive(false);
            ResultObj.SetActive(true);

            // resultAbilityList may hold at most four entries, since each index is also read from
            // the four-slot itemsUid and items arrays.
            for (int i = 0; i < resultAbilityList.Length; i++)
            {
                if( itemsUid[i] == 0 )
                {
                    resultAbilityList[i].SetActive(false);
                }
                else
                {
                    resultAbilityList[i].SetData(items[i]);
                }
            }
            // The inventory refresh message is sent before did_ok runs.
            GameMessenger.Instance.Send(new Inventory_Ui.RefreshAllMessage());
            if (m_didOk != null)
            {
                m_didOk();
            }
        }
    }
}
