/*
 * Drives one category toggle in a shop category bar. SetInfo stores the toggle's position, the
 * controller and the category, and labels the toggle with the localized text for that category.
 * Turning the toggle on plays the button sound and reports its position to the controller; turning
 * it off does nothing. SetInfo must run before the toggle can turn on, since the handler calls the
 * stored controller.
 */
using DG.Tweening;
using BaseFrame;
using UnityEngine;
using UnityEngine.UI;

public class ShopCategoryToggleVc : MonoBehaviour
{
    [SerializeField]
    Text _text;

    [SerializeField]
    Toggle _toggle;

    [SerializeField]
    AtlasImage _teck;

    int _index;
    DorteTor.ShopViewController _shopVc;
    int _cateIndex;
    public int CateIndex => _cateIndex;

    public void SetInfo(int index, DorteTor.ShopViewController shopVc, int cateIndex)
    {
        _index = index;
        _shopVc = shopVc;
        _cateIndex = cateIndex;

        // For example, cateIndex 3 reads the key "Shop_Category_3" from the shop text category.
        _text.text = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("Shop_Category_{0}" , cateIndex), eTextCategory.Shop);
    }

    public void SetToggle(bool ative)
    {
        // Unity's isOn setter raises onValueChanged when the value changes, so any listener bound
        // to this toggle also runs from here.
        _toggle.isOn = ative;
    }

    public void OnToggle(bool value)
    {
        // Off events are ignored, so only turning the toggle on reports to the controller.
        if (value == false)
            return;

        BF_Sound.Instance.PlayUiButtonSound();

        // The position given to SetInfo is reported, not the category index.
        _shopVc.ShopCategoryToggleEvent(_index);
    }
}
