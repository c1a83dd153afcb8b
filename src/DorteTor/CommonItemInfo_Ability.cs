/*
 * Fills a scroll list with one slot per ability type for an item. Open stores the item row and the
 * owned-item info, then RefreshData resets the type list and rebuilds the list. The rebuild
 * destroys the slots from the last build, moves the scroll content back to the origin and builds a
 * fresh ordered list of type numbers. Each slot is a copy of a hidden template, and each gets the
 * whole list plus its own index, so the unit picks its type by position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;
using static BaseFrame.BF_Enum;

namespace DorteTor
{
	public class CommonItemInfo_Ability : IBaseUi
	{
		[SerializeField]
		private ScrollRect scrollRect;
		[SerializeField]
		private GameObject content;
		[SerializeField]
		private GameObject m_slotPrefeb;

#region NonSerialized Private Variable
		private List<int> listAbilityType = null;

		private tb_Item tbItem;

		private ItemInfo itemInfo;
		#endregion NonSerialized Private Variable

		#region Unity Inherit
		private void Awake()
		{
			InitInternalLabel();
			InitInternalSprite();
			InitInternalTexture();
		}
		#endregion Unity Inherit

		#region Public Function
		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}

		public void Open(tb_Item _tbItem, ItemInfo _itemInfo)
		{
			SetActive(true);

			tbItem = _tbItem;
			itemInfo = _itemInfo;

			RefreshData();
		}
		#endregion Public Function

		#region Private Function
		public void RefreshData()
		{
			// A popup that showed no ability (a capsule) still refreshes this panel after an equip.
			if (tbItem == null)
				return;

			if (listAbilityType == null)
			{
				listAbilityType = new List<int>();
			}
			else
			{
				listAbilityType.Clear();
			}

			// The template stays a child of content but is hidden; ClearListChild skips it, and
			// each copy is activated on its own.
			if (m_slotPrefeb.activeInHierarchy == true)
			{
				m_slotPrefeb.SetActive(false);
			}

			SetData();
		}

		private void SetData()
		{
			content.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
			
			DictionaryToList();
		}

		private void DictionaryToList()
		{
			ClearListChild();

			int mainAbilityType = 0;
			int subAbilityType = 0;

			// Item types 1 to 4 list main then sub, then every other type from 1 to 32. For
			// example, main 5 and sub 9 give 5, 9, 1, 2, 3, 4, 6, 7, 8, 10 and so on up to 32,
			// which is 32 entries.
			switch (tbItem.ItemType)
			{
				case 1:
				case 2:
				case 3:
				case 4:
					mainAbilityType = BF_Singleton<BF_DataManager>.Instance.itemData.GetItemAbilityType(eItemAbilityMainSubType.Main, tbItem.ItemType);
					listAbilityType.Add(mainAbilityType);
					
					subAbilityType = BF_Singleton<BF_DataManager>.Instance.itemData.GetItemAbilityType(eItemAbilityMainSubType.Sub, tbItem.ItemType);
					listAbilityType.Add(subAbilityType);
					
					for (int i = 1; i < 33; i++)
					{
						if (mainAbilityType == i || subAbilityType == i)
						{
							continue;
						}
						
						listAbilityType.Add(i);
					}
					break;
				// Other item types have no sub ability. Main leads only when it is positive, so
				// main 0 yields plain 1 to 32.
				default:
					mainAbilityType = BF_Singleton<BF_DataManager>.Instance.itemData.GetItemAbilityType(eItemAbilityMainSubType.Main, tbItem.ItemType);
					if (0 < mainAbilityType)
					{
						listAbilityType.Add(mainAbilityType);
					}
					
					for (int i = 1; i < 33; i++)
					{
						if (mainAbilityType == i)
						{
							continue;
						}
						listAbilityType.Add(i);
					}
					break;
			}		

			for (int i = 0; i < listAbilityType.Count; i++)
			{
				SetListObj(tbItem, i);
			}
		}

		private void SetListObj(tb_Item _tbItem, int _slotIndex)
		{
			GameObject obj = CreateChild(content, m_slotPrefeb);
			obj.SetActive(true);
			obj.name = "slot" + _slotIndex;

			CommonItemInfo_AbilityListUnit script = obj.GetComponent<CommonItemInfo_AbilityListUnit>() as CommonItemInfo_AbilityListUnit;
			script.Init(_tbItem, listAbilityType, _slotIndex, itemInfo);
		}
		
		private void ClearListChild()
		{
			foreach (Transform child in content.transform)
			{
				if (m_slotPrefeb != child.gameObject)
				{
					// Unity defers Destroy to the end of the frame, so the old slots are still
					// children while the new ones are added.
					GameObject.Destroy(child.gameObject);
				}
			}
		}

		#endregion Private Function
	}
}
