/*
 * Fills one lobby shop row from either a product record or a grade-shop purchase, and sends taps
 * on the row to the matching info popup. The product Setup first works out the purchase limit, the
 * partner lock and the tier lock. It then picks one of three layouts: equipment or supply box,
 * partner reward, or other goods with a bonus badge. If any lock overlay ends up visible, it turns
 * the info button off. The grade-shop Setup nulls the product record and builds a description
 * object instead, and OnBtnSelect checks those two fields in that order to choose its popup;
 * SetAbility prints the main stat and comparison arrow for both setups.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DorteTor.Service;
using DorteTor.Service.Param;
using DorteTor.Data;
using BaseFrame;

namespace DorteTor 
{
	public class ItemShopListUnit : BaseShopListUnit 
	{
		[SerializeField] AtlasImage                		icon;
		[SerializeField] RawImage 						iconBg; // 장비/포상 레어도 배경
		[SerializeField] RawImage 						iconFrame;
		[SerializeField] RawImage						gradeImage; // 장비/포상 레어도 별
		[SerializeField] AtlasImage						teck;
		[SerializeField] Text                     		textName;       // 타이틀
		[SerializeField] Text                     		textAbility;    // 능력치
		[SerializeField] Text							textLimitCnt;	// 제한여부
		[SerializeField] GameObject						bgLimit;
		[SerializeField] GameObject						bgAblility;		
		[SerializeField] Text							textTier;       // 영양제, 강화석 티어
		[SerializeField] GameObject 				obtCoralObj;
		[SerializeField] ShopProductPrice         		_shopProductPrice;
		[SerializeField] Text							textDurability;
		[SerializeField] Image[]						iconAbilityArrow;		
		[SerializeField] Button							_infoButton;
		
		[SerializeField] GameObject						expObj;
		[SerializeField] Text							textAddExp; // 포상 경험치
		[SerializeField] GameObject						descriptionObj;

		[SerializeField] GameObject partnerLockedObj;
		[SerializeField] Text       partnerLockedName;
		[SerializeField] GameObject soldOutObj;

		[SerializeField] GameObject bonusObj;
		[SerializeField] Text       bonusText;


		/// <summary>
		/// Written by the tier-lock overlay once the player's tier catches up, so an unlocked row
		/// becomes tappable without calling Setup again.
		/// </summary>
		public bool SetInfoButton { set { _infoButton.interactable = value; } }

		tb_ProductList			    		_productRecord;	// 포상쪽은 null일수 있음.
		tb_Item				    			_itemRecord;		
		tb_PartnerItemEx			        _partnerRecord;		// 포상일때만 valid

		// 등급상점 정보
		UserGradeItem _userGradeItem;
		/// <summary>
		/// Filled only by the grade-shop Setup and handed to the info popup when such a row is
		/// tapped.
		/// </summary>
		GradeShopViewModel.GradeShopDesc _gradeShopDesc;

		void Awake()
		{
			_infoButton.onClick.AddListener(OnBtnSelect);
		}
		
		public void Setup( tb_ProductList productRecord, tb_Item itemRecord, tb_PartnerItemEx partnerRecord )
		{
			// Clears badges and grade-shop state left by any earlier Setup on this row, since only
			// some branches below turn them back on.
			bonusObj.SetActive(false);
			obtCoralObj.SetActive(false);
			_userGradeItem = null;
			_productRecord = productRecord;
			_itemRecord= itemRecord;
			
			textTier.text = "T" + _productRecord.TierMatch.ToString();

			var shopVm = GameIoc.ViewModel.GetInstance<ShopViewModel>();
			// Count already bought, compared against BuyLimitCount below for the limit text and
			// the sold-out cover.
			var buyCount = shopVm.GetBuyValidCount(productRecord.Index);

			textName.text = BF_Singleton<BF_Localization>.Instance.GetText   ( string.Format("tb_Shop_name_{0}", _productRecord.Index), eTextCategory.tb_Shop );
			
			if( _productRecord.ProductTack > 0 )
			{
				teck.gameObject.SetActive(true);
				teck.spriteName = ResourceHelper.TeckSpriteName(_productRecord.ProductTack);
			}
			else
			{
				teck.gameObject.SetActive(false);
			}

			// A limit of zero or less is treated as no limit: the limit badge and the sold-out
			// cover stay hidden.
			if( productRecord.BuyLimitCount <= 0 )
			{
				textLimitCnt.text = string.Empty;
				bgLimit.SetActive(false);

				soldOutObj.SetActive(false);
			}
			else
			{
				string typeText = BF_Singleton<BF_Localization>.Instance.GetText   ( string.Format("limited_sale_{0}", _productRecord.BuyType), eTextCategory.Shop );
				// Example: 3 bought against a limit of 5 gives the buy-type label followed by " 3
				// / 5".
				string amountText = " " + buyCount + " / " + productRecord.BuyLimitCount;
					
				textLimitCnt.text = typeText + amountText;
				bgLimit.SetActive(true);				

				// The sold-out cover shows only when the count equals the limit exactly.
				bool isSoldOut = buyCount == productRecord.BuyLimitCount ? true : false;
				soldOutObj.SetActive(isSoldOut);
			}
			
			icon.atlas = SingletonMonoBehaviour<AtlasManager>.Instance.GetAtlas( AtlasManager.AtlasType.Shop );
			icon.spriteName = ResourceHelper.ShopSpriteName( _productRecord.Index );
			
			// PartnerLimit names a companion the player must own; if they don't own it, the
			// partner lock shows that companion's name.
			if (_productRecord.PartnerLimit != 0)
			{
				bool isHave = GameIoc.PartnerViewModel.IshavePartnerCheck(_productRecord.PartnerLimit);
				partnerLockedObj.SetActive(!isHave);

				if(isHave == false)
				{
					string partnerName = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("MissionNpc_{0}", _productRecord.PartnerLimit), eTextCategory.MissionNpc);
					partnerLockedName.text = string.Format(BF_Singleton<BF_Localization>.Instance.GetText("Shop_Partner_Lock", eTextCategory.Shop), partnerName);
				}
			}
			else
				partnerLockedObj.SetActive(false);

			// The tier lock is set up only when no partner lock is showing, so a partner lock
			// keeps the tier overlay from being configured.
			if (partnerLockedObj.activeInHierarchy == false)
				SetTierLock(_productRecord.TierMatch);
			
			// Equipment and supply boxes take their rarity art from the item record; supply boxes
			// have no stat line, so the ability area is hidden for them.
			if (itemRecord != null && itemRecord.ItemType != (int)BF_Enum.eItemSortType.Partner)
			{
				gradeImage.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon( BF_Enum.eIconType.ItemRarity_Grade, itemRecord.Rarity );
				iconBg.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon( BF_Enum.eIconType.ItemRarity_Bg, _itemRecord.Rarity );
				textDurability.text = string.Empty;

				if( itemRecord.ItemType != (int)BF_Enum.eItemSortType.SupplyBox )
				{
					SetAbility( _itemRecord );				
				}
				else
				{
					bgAblility.SetActive(false);
					textAbility.gameObject.SetActive(false);
					iconAbilityArrow[0].gameObject.SetActive(false);
					iconAbilityArrow[1].gameObject.SetActive(false);
				}

				_shopProductPrice.SetPrice( _productRecord );
				
				textAddExp.text = string.Empty;
				expObj.SetActive(false);
				iconFrame.gameObject.SetActive(false);
			}
			else if( partnerRecord != null )
			{
				// Partner rewards take their rarity from the partner record, which also adds a
				// frame and the experience the reward grants; the stat area is hidden.
				_partnerRecord = partnerRecord;
				gradeImage.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon( BF_Enum.eIconType.ItemRarity_Grade, _partnerRecord.Rarity );
				iconBg.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon( BF_Enum.eIconType.ItemRarity_Bg, _partnerRecord.Rarity );
				iconFrame.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon( BF_Enum.eIconType.ItemRarity_Frame, _partnerRecord.Rarity );

				expObj.SetActive(true);
				textAddExp.text = string.Format( "{0}", _partnerRecord.GetExp );
				_shopProductPrice.SetPrice( _productRecord );
				bgAblility.SetActive(false);
				iconAbilityArrow[0].gameObject.SetActive(false);
				iconAbilityArrow[1].gameObject.SetActive(false);
				textAbility.gameObject.SetActive(false);

				textDurability.text = string.Empty;
				iconFrame.gameObject.SetActive(true);
			}
			else
			{
				// Reached when the item is partner-sorted or absent and no partner record is
				// given. Coral-priced goods get an extra marker while isObt is set, and
				// OnBtnSelect opens no popup for them in that case.
				if (BF_Singleton_MonoBehaviour<BF_App>.Instance.isObt && _productRecord.CostIndex ==  (int)BF_Enum.eConsumeItem.Coral) obtCoralObj.SetActive(true);

				// 보너스 아이콘 설정
				if ( _productRecord.ItemBonus <= 0)
				{
					bonusObj.SetActive(false);
				}
				else
				{
					bonusObj.SetActive(true);
					
					// ItemCount already includes the bonus, so the percentage is taken over the
					// base amount. With 110 total and 10 bonus, 10 * 100 / 100 = 10, shown as "+
					// 10%"; with 15 bonus of 110, the result is 15.79, truncated to 15.
					var bonusPercentF = productRecord.ItemBonus * 100f / (_productRecord.ItemCount - _productRecord.ItemBonus);

					bonusText.text = "+ " + String.Format("{0}{1}", (int)bonusPercentF,"%");
				}

				if (_itemRecord != null)
				{
					gradeImage.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon( BF_Enum.eIconType.ItemRarity_Grade, _itemRecord.Rarity );
					iconBg.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon( BF_Enum.eIconType.ItemRarity_Bg, _itemRecord.Rarity );
				}
				_shopProductPrice.SetPrice( _productRecord );

				bgAblility.SetActive(false);
				textDurability.text = string.Empty;
				iconAbilityArrow[0].gameObject.SetActive(false);
				iconAbilityArrow[1].gameObject.SetActive(false);
				textAbility.gameObject.SetActive(false);

				textAddExp.text = string.Empty;
				expObj.SetActive(false);
				iconFrame.gameObject.SetActive(false);
			}

			// 안에 한개라도 잠겨있을경우 버튼 비활성화

			if ( _tierLocked.gameObject.activeInHierarchy || partnerLockedObj.gameObject.activeInHierarchy || _grade.gameObject.activeInHierarchy)
			{
				// Any visible lock (tier, partner or grade) blocks the info popup. The description
				// moves to the last sibling so it draws over the overlays, and switching it off
				// and on runs its disable and enable callbacks again.
				_infoButton.interactable = false;
				descriptionObj.transform.SetAsLastSibling();
				descriptionObj.SetActive(false); 
				descriptionObj.SetActive(true);
			}
			else
			{
				_infoButton.interactable = true;
			}
		}

		/// <summary>
		/// Grade-shop variant that shows the item, its stat and its grade-shop cost, and nulls the
		/// product record so OnBtnSelect sends taps to the grade-shop branch.
		/// </summary>
		public void Setup(UserGradeItem gradeItem)
		{
			obtCoralObj.SetActive(false);
			descriptionObj.SetActive(false);
			textDurability.text = string.Empty;

			iconAbilityArrow[0].gameObject.SetActive(false);
			iconAbilityArrow[1].gameObject.SetActive(false);
			textAbility.gameObject.SetActive(false);

			textAddExp.text = string.Empty;
			expObj.SetActive(false);
			iconFrame.gameObject.SetActive(false);

			teck.gameObject.SetActive(false);

			_userGradeItem = gradeItem;
			tb_GradeShop tbGradeShopItem = tb_GradeShop.Manager.GetItemByIndex(gradeItem.grade_shop_idx);
			_productRecord = null;
			icon.spriteName = ResourceHelper.ItemSpriteName(tbGradeShopItem.ItemType, tbGradeShopItem.ItemIndex);
			_itemRecord =  tb_Item.Manager.GetItemByIndex(tbGradeShopItem.ItemIndex);
			textName.text = _itemRecord.GetName();
			SetAbility(_itemRecord);
			
			_shopProductPrice.SetPrice(tbGradeShopItem.CostIndex, tbGradeShopItem.CostCount, 0, 0);
			SetGrade(tbGradeShopItem, gradeItem);

			// Carries the purchase key and grade-shop index the info popup needs, since this row
			// has no product record to pass.
			_gradeShopDesc = new GradeShopViewModel.GradeShopDesc()
			{
				ItemType = tbGradeShopItem.ItemType,
				CostIndex = tbGradeShopItem.CostIndex,
				CostAmount = tbGradeShopItem.CostCount,
				ItemKey = _userGradeItem.gs_purchase_key,
				ItemIndex = _userGradeItem.grade_shop_idx,
			};
		}

		/// <summary>
		/// Prints the item's main stat and marks how it compares with the equipped gear. A positive
		/// comparison shows arrow 1 and a negative one shows arrow 0; zero shows neither and leaves
		/// the ability background as it was.
		/// </summary>
		void SetAbility( tb_Item tbItem )
		{
			string abilityName = BF_Singleton<BF_DataManager>.Instance.itemData.GetItemMainSubAbilityName( BF_Enum.eItemAbilityMainSubType.Main, tbItem.ItemType );
			float ability = BF_Singleton<BF_DataManager>.Instance.itemData.GetItemMainSubAbility( BF_Enum.eItemAbilityMainSubType.Main, tbItem.ItemType, tbItem.Index, 0 );
			iconAbilityArrow[0].gameObject.SetActive(false);
			iconAbilityArrow[1].gameObject.SetActive(false);

			float compare = BF_Singleton<BF_DataManager>.Instance.itemData.GetCompareEquipItemMainSubAbility( BF_Enum.eItemAbilityMainSubType.Main, tbItem );
			if( 0 < compare )
			{				
				bgAblility.SetActive(true);
				iconAbilityArrow[1].gameObject.SetActive(true);
			}
			else if( compare < 0 )
			{
				bgAblility.SetActive(true);
				iconAbilityArrow[0].gameObject.SetActive(true);
			}
				
			string suffix = string.Empty;
			// Percent stats are stored as fractions, so 0.15 is shown as "15%".
			if( BF_Singleton<BF_DataManager>.Instance.itemData.CheckPercentMainSubAbility( BF_Enum.eItemAbilityMainSubType.Main, tbItem.ItemType ) )
			{
				ability *= 100f;
				suffix = "%";
			}
			else
			{
				if( tbItem.ItemType == (int)BF_Enum.eItemSortType.Line )
				{
					switch (BF_Singleton<BF_DataManager>.Instance.distanceUnitType)
					{
						case BF_Enum.eUnitType.m:
							suffix= BF_Enum.eUnitType.m.ToString();
							break;
						case BF_Enum.eUnitType.ft:
							// In feet mode, line stats are scaled by 100, converted to yards,
							// truncated to a whole number and labelled yd; metres are shown
							// unconverted.
							ability = (int)BF_Util.ConvertUnit( ability * 100, BF_Enum.eUnitType.yd );
							suffix= BF_Enum.eUnitType.yd.ToString();
							break;
					}
				}
			}
						
			// The text is always filled but is shown only for repairable or capsule items.
			bool isRepairItem = ItemData.IsRepairableItem(tbItem.ItemType, tbItem.Index) || ItemData.IsCapsuleItem(tbItem.ItemType);
			textAbility.gameObject.SetActive(isRepairItem);
			textAbility.text = string.Format( "{0} {1}{2}", abilityName, ability, suffix );
		}
				
		/// <summary>
		/// Supply-box products open a contents preview, other products open the common item info
		/// with shop buttons, and grade-shop rows open the same popup with grade-shop buttons. The
		/// HasPopup checks keep a second tap from stacking a duplicate.
		/// </summary>
		public void OnBtnSelect()
		{
			if (_productRecord != null && _productRecord.ItemType == (int)BF_Enum.eItemSortType.SupplyBox)
			{
				if (FlowNavigationHelper.HasPopup(ePopupUi.Popup_SupplyBoxInfo))
					return;

				var parameters = FlowNavigationHelper.SpawnParam();
				parameters["list"] = GameIoc.ViewModel.GetInstance<SupplyBoxViewModel>().CreateSupplyPreviewItems(_itemRecord.Index);
				parameters["item_record"] = _itemRecord;
				parameters["shop_record"] = _productRecord;
				FlowNavigationHelper.PushPopup(ePopupUi.Popup_SupplyBoxInfo, parameters);
			}
			else if( _productRecord != null )
			{
				// While isObt is set, coral-priced products open nothing, matching the marker
				// shown in Setup.
				if (BF_Singleton_MonoBehaviour<BF_App>.Instance.isObt && _productRecord.CostIndex == (int)BF_Enum.eConsumeItem.Coral)
				{
					return;
				}

				if (FlowNavigationHelper.HasPopup(ePopupUi.Popup_CommonItemInfo))
					return;
				var popup = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo);
				popup.Open(_productRecord, _itemRecord, eCommonItemInfo_ButtonType.Shop);
			}
			else if( _userGradeItem != null )
			{
				if (FlowNavigationHelper.HasPopup(ePopupUi.Popup_CommonItemInfo))
					return;
				var popup = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo);
				popup.Open(_gradeShopDesc, _itemRecord, eCommonItemInfo_ButtonType.GradeShop);
			}
		}

		/// <summary>
		/// Like OnBtnSelect, but it opens the preview without the shop record, or the gain-item
		/// view for the product's item and count. It reads _productRecord directly, so it expects
		/// the product Setup to have run.
		/// </summary>
		public void OnBtnInfo()
		{
			if( _productRecord.ItemType == (int)BF_Enum.eItemSortType.SupplyBox )
			{
				if (FlowNavigationHelper.HasPopup(ePopupUi.Popup_SupplyBoxInfo))
					return;
					
				var parameters = FlowNavigationHelper.SpawnParam();
				parameters["list"] = GameIoc.ViewModel.GetInstance<SupplyBoxViewModel>().CreateSupplyPreviewItems(_itemRecord.Index);
				parameters["item_record"] = _itemRecord;
				FlowNavigationHelper.PushPopup(ePopupUi.Popup_SupplyBoxInfo, parameters);
			}
			else
			{
				if (FlowNavigationHelper.HasPopup(ePopupUi.Popup_CommonItemInfo))
					return;
				var popup = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo);
				popup.OpenGainItem(_productRecord.ItemIndex, _productRecord.ItemCount);
			}
		}
	}
}
