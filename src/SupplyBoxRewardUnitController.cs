/*
 * One reward slot in the supply box reward view: it shows a question mark until revealed, then the
 * item's icon, rarity background and count. SetInfo binds the slot to a position in the view
 * model's rewarded list and draws it from that entry's IsConfirmation flag. ButtonShowImg sets
 * that flag, plays the open animation and redraws. Both report to the reward view through
 * CheckItemAllView so it can tell when every slot is revealed. The item-info button opens the
 * common item info popup with the stored item index and count.
 */
using UnityEngine;
using UnityEngine.UI;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service;
using UnityEngine.Events;
using BaseFrame;

public class SupplyBoxRewardUnitController : MonoBehaviour 
{
    [SerializeField] AtlasImage _img;
    [SerializeField] RawImage _imgBg;
    [SerializeField] Text _cnt;
    [SerializeField] UnityEngine.UI.Button _imgOpenBtn;
    [SerializeField] UnityEngine.UI.Button _imgItemInfoBtn;

    [SerializeField] GameObject _questionObj;
    /// <summary>
    /// Serialized reference to the reward view; every slot must point to it for the all-revealed
    /// check.
    /// </summary>
    [SerializeField] SupplyBoxRewardViewController _sbrVc;
    [SerializeField] Animator _ani;
    /// <summary>
    /// Position in the rewarded list, used to fetch the desc again when revealing; itemIndex holds
    /// the item table index.
    /// </summary>
    int arrayIndex;
    int itemIndex;
    int _itemCnt;

    public void SetInfo(int rewardArrayIndex)
    {
		// Listeners are removed first so binding the slot again does not stack handlers.
		_imgOpenBtn.onClick.RemoveAllListeners ();
		_imgOpenBtn.onClick.AddListener (ButtonShowImg);
        _imgItemInfoBtn.onClick.RemoveAllListeners();
        _imgItemInfoBtn.onClick.AddListener(ButtonShowItemInfo);

        arrayIndex = rewardArrayIndex;
        SupplyBoxRewardedItemDesc desc = GameIoc.SupplyBoxViewModel.GetRewardedSupplyBoxItemInfo(arrayIndex);
        itemIndex = desc.ItemIndex;
        bool isConfirmation = desc.IsConfirmation;
        // A hidden reward shows only the question mark; the open button is disabled once revealed,
        // so a tap reveals each item once.
        _questionObj.SetActive(!isConfirmation);
        _img.gameObject.SetActive(isConfirmation);
        _imgBg.gameObject.SetActive(isConfirmation);
        _imgOpenBtn.interactable = !isConfirmation;

        // The count stays blank until the item is revealed.
        if (isConfirmation)
            SetConfirmaitonImg(desc);
        else
            _cnt.text = string.Empty;
		
		// Runs after every bind, so with four slots the check runs four times.
		_sbrVc.CheckItemAllView ();
    }

    public void SetConfirmaitonImg(SupplyBoxRewardedItemDesc desc)
    {
        _questionObj.SetActive(false);
        _img.gameObject.SetActive(true);
        // ItemType is stored as an int and cast to pick the atlas and the rarity table.
        BF_Enum.eItemType eType = (BF_Enum.eItemType)desc.ItemType;
        int index = desc.ItemIndex;
        // Equipment, consumables and capsules use the item atlas with rarity from tb_Item; partner
        // items use the partner atlas with rarity from tb_PartnerItem. Any other type gets the
        // item icon without touching the background, so a slot revealed by tap keeps the
        // background that SetInfo hid.
        switch (eType)
        {
            case BF_Enum.eItemType.Rod:
            case BF_Enum.eItemType.Reel:
            case BF_Enum.eItemType.Lure:
            case BF_Enum.eItemType.Line:
            case BF_Enum.eItemType.Material:
            case BF_Enum.eItemType.Ticket:
            case BF_Enum.eItemType.Partner_Rod:
            case BF_Enum.eItemType.ConsumeItem:
            case BF_Enum.eItemType.CoinCapsule:
            case BF_Enum.eItemType.ExpCapsule:
            case BF_Enum.eItemType.BigFishCapsule:
            case BF_Enum.eItemType.DamageCapsule:
            case BF_Enum.eItemType.SupplyBox:
                _img.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.Item);
                _img.spriteName = ResourceHelper.ItemSpriteName(index);
                tb_ItemEx item = tb_Item.Manager.GetItemByIndex(desc.ItemIndex);

                _imgBg.gameObject.SetActive(true);
                _imgBg.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(
                    BF_Enum.eIconType.ItemRarity_Bg, item.Rarity);
                break;
            case BF_Enum.eItemType.Partner_Gift:
            case BF_Enum.eItemType.Partner_Hair:
            case BF_Enum.eItemType.Partner_Body:
            case BF_Enum.eItemType.Partner_Head:
            case BF_Enum.eItemType.Partner_Face:
            case BF_Enum.eItemType.Partner_Top:
            case BF_Enum.eItemType.Partner_Arm:
            case BF_Enum.eItemType.Partner_Unlock:
            case BF_Enum.eItemType.Partner_DateItem:
            case BF_Enum.eItemType.Partner_BuffUnlock:
            case BF_Enum.eItemType.Partner_SkillUnlock:
                _img.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.PartnerItem);
                _img.spriteName = ResourceHelper.PartnerItemSpriteName(index);
                _imgBg.gameObject.SetActive(true);
                tb_PartnerItemEx pItem = tb_PartnerItem.Manager.GetItemByIndex(desc.ItemIndex);
                _imgBg.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(
                    BF_Enum.eIconType.ItemRarity_Bg, pItem.Rarity);
                break;
            default:
                _img.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.Item);
                _img.spriteName = ResourceHelper.ItemSpriteName(index);
                break;
        }
        _itemCnt = desc.Count;
        _cnt.text = _itemCnt.ToString();
    }

	public void ButtonShowImg ()
	{
		SupplyBoxRewardedItemDesc desc = GameIoc.SupplyBoxViewModel.GetRewardedSupplyBoxItemInfo(arrayIndex);
		// The flag is set before the all-revealed check that runs below.
		desc.IsConfirmation = true;

		// The animator is enabled first, since a disabled Animator does not advance the
		// supply_open state.
		_ani.enabled = true;
        _ani.Play("supply_open");
		
		SetConfirmaitonImg(desc);
		// Also reached from the reward view's reveal-all loop, once per slot.
		_sbrVc.CheckItemAllView ();
	}
   
    /// <summary>
    /// _itemCnt is set only when the icon is drawn, so before a reveal it is 0 or the count from an
    /// earlier binding.
    /// </summary>
    public void ButtonShowItemInfo()
    {
        Popup_CommonItemInfo popup = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo, null);
        popup.OpenGainItem(itemIndex, _itemCnt, eCommonItemInfo_ButtonType.Normal, null);
    }
}
