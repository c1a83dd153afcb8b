/*
 * One cell of the supply box list scroll view, bound by cell index to a box in the view model.
 * ScrollCellIndex redraws the cell from that box's desc and selects cell 0 automatically.
 * Selecting highlights the cell and sends a SelectItemFromUnitMessage with its index and a
 * callback the list view later uses to clear the highlight. The info buttons open the preview
 * popup or the common item info popup for the box.
 */
using UnityEngine;
using UnityEngine.UI;
using DorteTor;
using DorteTor.Data;
using BaseFrame;

public class SupplyListUnitController : MonoBehaviour
{
    [SerializeField] AtlasImage _supplyImg;
    [SerializeField] GameObject _newIconObj;
    [SerializeField] Button _infoIconBtn;
    [SerializeField] Button _selectBtn;
    [SerializeField] GameObject _selectObj;
    [SerializeField] Text _cntText;
    [SerializeField] ListUnitTierLocked _tierLocked;
	[SerializeField] RawImage _bg;

    int _index;
    int _cnt;

    /// <summary>
    /// Cells are recycled, so the highlight and listeners are reset on every call before the new
    /// index is bound.
    /// </summary>
    public void ScrollCellIndex(int index)
    {
		_selectObj.SetActive (false);

        _infoIconBtn.onClick.RemoveAllListeners();
		_selectBtn.onClick.RemoveAllListeners ();

        _infoIconBtn.onClick.AddListener(ButtonSupplyboxInfoPreview);
		_selectBtn.onClick.AddListener (ButtonSelectSupplyBox);

        _index = index;

        var m = GameIoc.SupplyBoxViewModel;

        SupplyBoxDesc desc = m.GetSupplyBoxInfo(_index);
        bool isNew = desc.IsNew;
        _newIconObj.SetActive(isNew);

        _supplyImg.spriteName = ResourceHelper.ItemSpriteName(desc.ShopItemIndex);

        _cnt = desc.Count;
        _cntText.text = _cnt.ToString();

		// Drawing cell 0 selects it, which makes the first box the default; redrawing cell 0
		// later, for example when the list is cleared and rebuilt, moves the selection back to it.
		if (_index == 0)
			ButtonSelectSupplyBox ();

        _tierLocked.gameObject.SetActive(true);
        // The tier comes from the item table entry for the box's ShopItemIndex.
        int tierNum = TableData.Instance.GetItem(desc.ShopItemIndex).TierMatch;
        _tierLocked.Setup(tierNum, ListUnitTierLocked.OwnerType.Supplybox);
        _bg.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIcon(
            BF_Enum.eIconType.ItemRarity_Bg, desc.Rarity);
    }

	public void ButtonSelectSupplyBox()
	{
		_selectObj.SetActive (true);
		GameMessenger.Instance.Send (new BaseFrame.SupplyBoxViewController.SelectItemFromUnitMessage (_index, CallbackNonSelect));
        // The selected box's preview list is stored in the view model along with the selection.
        GameIoc.SupplyBoxViewModel.PreviewSupplyDesc = GameIoc.SupplyBoxViewModel.GetSupplyBoxInfo(_index).PreviewItemDesc;
    }

	public void CallbackNonSelect()
	{
		_selectObj.SetActive (false);
	}

	public void ButtonSupplyboxInfoPreview()
	{
        BaseFrame.Parameters param = FlowNavigationHelper.SpawnParam();
        // The popup gets both the preview list and the box's item record, and the preview list is
        // also stored in the view model.
        param["list"] = GameIoc.SupplyBoxViewModel.GetSupplyBoxInfo(_index).PreviewItemDesc;
        param["item_record"] = TableData.Instance.GetItem(GameIoc.SupplyBoxViewModel.GetSupplyBoxInfo(_index).ShopItemIndex);
        GameIoc.SupplyBoxViewModel.PreviewSupplyDesc = GameIoc.SupplyBoxViewModel.GetSupplyBoxInfo(_index).PreviewItemDesc;
        FlowNavigationHelper.PushPopup(ePopupUi.Popup_SupplyBoxInfo, param);
    }

	public void ButtonDescription()
	{
		Popup_CommonItemInfo popup = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo, null);
		// Shows the box's shop item together with the owned count drawn in this cell.
		popup.OpenGainItem (GameIoc.SupplyBoxViewModel.GetSupplyBoxInfo(_index).ShopItemIndex, _cnt, eCommonItemInfo_ButtonType.Normal, null);
	}
}
