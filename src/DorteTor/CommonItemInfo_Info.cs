/*
 * Fills in the top of an item-info view: rarity textures, icon, name, description, tier,
 * reinforcement, and either durability or a held count. Open stores the table record, an optional
 * owned instance, a gained count and a close callback, then calls RefreshData. RefreshData can be
 * called again by the button panels after an equip change. With no owned instance, reinforcement
 * shows as 0 and durability comes from the table.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;
using DG;
using DG.Tweening;
using DG.DemiLib;
using BaseFrame;
using DorteTor.Data;


namespace DorteTor
{
	public class CommonItemInfo_Info : IBaseUi
	{
		#region MonoBehaviour
		
		[SerializeField]
		private AtlasImage	iconItem 	= null;
		[SerializeField]
		private GameObject	durObj		= null;
		[SerializeField]
		private GameObject	countObj	= null;
		
		private Action m_didOk;

		private tb_Item				tbItem;
		private ItemInfo			itemInfo;

		/// <summary>
		/// Values taken from itemInfo when it exists, otherwise from defaults, and used by the
		/// reinforce labels and SetDurabiliyInfo.
		/// </summary>
		private int	reinforce;
		private int	durability;

		// 획득 개수
		private int	gainItemCount;

		#endregion
		
		/// <summary>
		/// The internal label, sprite and texture lookups are initialised in Awake, before any
		/// Open, so that RefreshData can index Labels, Sprites and Textures by name.
		/// </summary>
		private void Awake () 
		{
			InitInternalLabel ();
			InitInternalSprite ();
			InitInternalTexture();
		}

		public void SetActive (bool _isActive)
		{
			this.gameObject.SetActive (_isActive);
		}
		public void Open (tb_Item _tbItem, ItemInfo _itemInfo, int _gainItemCount, Action _didOk = null)
		{
			SetActive (true);
			tbItem        = _tbItem;
			itemInfo      = _itemInfo;
			gainItemCount 	= _gainItemCount;
			m_didOk       = _didOk;

			RefreshData ();
		}

		public void RefreshData()
		{
			// A null itemInfo means there is no owned instance: reinforcement falls back to 0 and
			// durability to the table maximum.
			if(itemInfo == null)
			{
				reinforce = 0;
				durability = tbItem.Durability;
			}
			else
			{
				reinforce = itemInfo.reinforceCount;
				durability = itemInfo.durability;
			}

			Textures["IconBg"].texture			= BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Bg, tbItem.Rarity);
			Textures["IconFrame"].texture		= BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Frame, tbItem.Rarity);
			Textures["Item_Grade"].texture		= BF_App.Instance.GetTextureIcon(BF_Enum.eIconType.ItemRarity_Grade, tbItem.Rarity);

			iconItem.spriteName					= ResourceHelper.ItemSpriteName (tbItem.Index);
			// The tier labels are shown only when TierMatch is above 0; for example, TierMatch 2
			// displays "T2" and "2".
			Labels["Text_Tier"].gameObject.SetActive ((0 < tbItem.TierMatch));
			Labels["Text_Tier"].text 			= string.Format ("T{0}", tbItem.TierMatch);
			Labels["Text_ItemName"].text        = tbItem.GetName();
			Labels["Text_Explain"].text			= tbItem.GetExplain();

			Sprites["Image_Set"].gameObject.SetActive(false);
			// The set marker is hidden by default and appears only for an equipped instance whose
			// set check passes.
			if (itemInfo != null && itemInfo.isEquipment) {
				bool setCheck = BF_DataManager.Instance.itemData.CheckItemSet (tbItem.ItemSetType);
				Sprites["Image_Set"].gameObject.SetActive (setCheck);
			}

			Labels["Text_Tier2"].gameObject.SetActive ( (0 < tbItem.TierMatch));
			var tierValue = Labels["Text_tierValue"];
			tierValue.gameObject.SetActive ( (0 < tbItem.TierMatch));
			if( (0 < tbItem.TierMatch))
			{
				tierValue.text = string.Format ("{0}", tbItem.TierMatch);
				tierValue.color  =  new Color (0.49803922f, 0.74509805f, 0.95686275f);
			}

			// 강화
			Sprites["Reinforce_bg"].gameObject.SetActive (0 < reinforce ? true : false);
			// The reinforcement badge is hidden at 0; a count of 3 displays "+3".
			Labels["Text_ItemReinforce"].gameObject.SetActive (0 < reinforce ? true : false);
			Labels["Text_ItemReinforce"].text = string.Format ("+{0}", reinforce);


			SetDurabiliyInfo ();


			// 아이템 타입 별 개수 정보
			switch ((BF_Enum.eItemType)tbItem.ItemType)
			{ 
			case BF_Enum.eItemType.Weapon:
			case BF_Enum.eItemType.Earring:
			case BF_Enum.eItemType.Gloves:
			case BF_Enum.eItemType.Mask:
			case BF_Enum.eItemType.Cloth:
			case BF_Enum.eItemType.Boot:
			case BF_Enum.eItemType.Rod:
			case BF_Enum.eItemType.Necklace:

				// Equipment types show the durability block. Every other type shows a held count
				// instead.
				durObj.SetActive (true);
				countObj.SetActive (false);
				break;

			default:	// 플레이어 소지 제한 아이템
				durObj.SetActive (false);
				countObj.SetActive (true);
			
				int displayCount = 0;
				Labels["Text_Have"].text 		= 0 < gainItemCount 
													? BF_Localization.Instance.GetText ("Popup_CommonItemInfo_Number", eTextCategory.Popup)
													: BF_Localization.Instance.GetText ("Popup_CommonItemInfo_Quantity", eTextCategory.Popup);
				
				// A positive gainItemCount takes priority over stored counts and switches the
				// caption text. Otherwise PlayerConsume items read the player's consumable count
				// and everything else reads the inventory stack count.
				if (0 < gainItemCount)
				{
					// 낚시획득시 저장되어 있지 않은 아이템
					displayCount = gainItemCount;
				}
				else if (tbItem.ItemType == (int)BF_Enum.eItemType.PlayerConsume)
				{
					displayCount = GameIoc.PlayerViewModel.GetConsumeItemCount (tbItem.Index);
				}
				else
				{
					displayCount = GameIoc.InventoryViewModel.GetStackItemCount (tbItem.Index);
				}				
				Labels["Text_ItemCount"].text 	= string.Format ("{0}", displayCount);
				break;
			}
		}
		/// <summary>
		/// Both durability labels are hidden when the table durability is 0. Repairable items show
		/// current over maximum, such as "40/50"; other items show only the current value.
		/// </summary>
		public void SetDurabiliyInfo ()
		{
			Labels["Text_Dur"].gameObject.SetActive (false);
			Labels["Text_ItemDur"].gameObject.SetActive (false);

			if ( 0 < tbItem.Durability )
			{
				Labels["Text_Dur"].gameObject.SetActive (true);
				Labels["Text_ItemDur"].gameObject.SetActive (true);

				if (ItemData.IsRepairableItem (tbItem.ItemType, tbItem.Index))
				{
					Labels["Text_ItemDur"].text 	= string.Format ("{0}/{1}", durability, tbItem.Durability);
				}
				else
				{
					Labels["Text_ItemDur"].text 	= string.Format ("{0}", durability, tbItem.Durability);
				}
			}
		}

		public void OnBtnClose ()
		{
			m_didOk.CallSafe();
		}
	}
}
