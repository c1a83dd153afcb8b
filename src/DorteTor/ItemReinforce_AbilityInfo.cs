/*
 * Fills a scrolling list with one row per player ability type for an item on the reinforcement
 * screen. Open stores the item, its reinforce table and the max-reinforce flag, then RefreshData
 * resets the ability list and hides the row template. SetData scrolls the content to the top, and
 * DictionaryToList destroys old rows, orders the ability types and clones one template row per
 * type. Each row receives the whole ordered list plus its own position in it.
 */
using BaseFrame;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DorteTor;
using DorteTor.Data;

namespace DorteTor
{
    public class ItemReinforce_AbilityInfo : IBaseUi
    {
        [SerializeField]
        private ScrollRect scrollRect;

        [SerializeField]
        private GameObject content;

        /// <summary>
        /// Row template that lives under content; ClearListChild never destroys it and SetListObj
        /// clones it.
        /// </summary>
        [SerializeField]
        private GameObject m_slotPrefeb;

        /// <summary>
        /// Ordered ability types shown as rows, created once and cleared on every refresh.
        /// </summary>
        private List<int> abilityTypeList;
        private ItemInfo itemInfo;
        private tb_ItemReinforce[] tbItemReinforceList;
        private bool isMaxReinforce;

        #region Hierarchy
        private void Awake()
        {
            InitInternalLabel();
            InitInternalSprite();
            InitInternalTexture();
        }
        #endregion

        #region SET
        public void SetActive(bool _isActive)
        {
            gameObject.SetActive(_isActive);
        }
        #endregion

        #region GET
        #endregion

        /// <summary>
        /// Must run before RefreshData, since building the list reads itemInfo.
        /// </summary>
        public void Open(ItemInfo _itemInfo, tb_ItemReinforce[] _tbItemReinforceList, bool _isMaxReinforce)
        {
            SetActive(true);
            itemInfo = _itemInfo;
            tbItemReinforceList = _tbItemReinforceList;
            isMaxReinforce = _isMaxReinforce;

            RefreshData();
        }

        public void RefreshData()
        {
            if (abilityTypeList == null)
            {
                abilityTypeList = new List<int>();
            }
            else
            {
                abilityTypeList.Clear();
            }

            // The template stays hidden so it never shows as an extra row; each clone is activated
            // individually.
            if (m_slotPrefeb.activeInHierarchy)
            {
                m_slotPrefeb.SetActive(false);
            }

            SetData();
        }

        #region SET DATA
        private void SetData()
        {
            // Resets the content offset so the rebuilt list starts scrolled to the top.
            content.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            DictionaryToList();
        }
        #endregion

        #region PARSE
        private void DictionaryToList()
        {
            ClearListChild();

            int abilityType_1 = 0;
            int abilityType_2 = 0;
            // Fishing gear lists its main ability, then its sub ability, then every other type
            // from 1 to MAX - 1 in ascending order. For example, with main 3, sub 1 and MAX 6 the
            // list is [3, 1, 2, 4, 5]. For other items the main ability goes first only when it is
            // above 0, followed by the remaining types.
            switch (itemInfo.itemType)
            {
                case (int)BF_Enum.eItemType.Fishing1_Rod:
                case (int)BF_Enum.eItemType.Fishing2_Line:
                case (int)BF_Enum.eItemType.Fishing3_Reel:
                case (int)BF_Enum.eItemType.Fishing4_Lure:
                    {
                        abilityType_1 = BF_Singleton<BF_DataManager>.Instance.itemData.GetItemAbilityType(BF_Enum.eItemAbilityMainSubType.Main, itemInfo.itemType);
                        abilityTypeList.Add(abilityType_1);
                        abilityType_2 = BF_Singleton<BF_DataManager>.Instance.itemData.GetItemAbilityType(BF_Enum.eItemAbilityMainSubType.Sub, itemInfo.itemType);
                        abilityTypeList.Add(abilityType_2);

                        for (int i = 1; i < (int)BF_Enum.ePlayerAbility.MAX; ++i)
                        {
                            if (abilityType_1 != i && abilityType_2 != i)
                            {
                                abilityTypeList.Add(i);
                            }
                        }
                        break;
                    }
                default:
                    {
                        abilityType_1 = BF_Singleton<BF_DataManager>.Instance.itemData.GetItemAbilityType(BF_Enum.eItemAbilityMainSubType.Main, itemInfo.itemType);
                        if (0 < abilityType_1)
                        {
                            abilityTypeList.Add(abilityType_1);
                        }

                        for (int i = 1; i < (int)BF_Enum.ePlayerAbility.MAX; ++i)
                        {
                            if (abilityType_1 != i)
                            {
                                abilityTypeList.Add(i);
                            }
                        }
                        break;
                    }
            }

            for (int i = 0; i < abilityTypeList.Count; ++i)
            {
                SetListObj(i);
            }
        }
        #endregion

        #region LIST

        /// <summary>
        /// Clones the template under content, names it "slot" plus the index, and hands the row
        /// component the item, the whole type list, its index and the max flag.
        /// </summary>
        private void SetListObj(int _slotIndex)
        {
            GameObject _uiObject = CreateChild(content, m_slotPrefeb);
            _uiObject.SetActive(true);
            _uiObject.gameObject.name = "slot" + _slotIndex;
            ItemReinforce_AbilityListUnit listUnit = _uiObject.GetComponent<ItemReinforce_AbilityListUnit>();
            listUnit.Init(itemInfo, abilityTypeList, _slotIndex, isMaxReinforce);
        }
        #endregion

        #region UTIL
        #region CLEAR CHILDREN
        /// <summary>
        /// Destroys every child of content except the template; Unity's Destroy takes effect at the
        /// end of the frame, so the old rows stay as children until then while new ones are
        /// appended.
        /// </summary>
        private void ClearListChild()
        {
            foreach (Transform aChild in content.transform)
            {
                if (m_slotPrefeb != aChild.gameObject)
                {
                    Destroy(aChild.gameObject);
                }
            }
        }
        #endregion
        #endregion
    }
}
