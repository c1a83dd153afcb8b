/*
 * One tab toggle in the shop: it keeps its list position and tells the shop view when it is
 * switched on.
 */
using BaseFrame;
using UnityEngine;
using UnityEngine.UI;

public class TabCategoryToggleVc : MonoBehaviour
{
    [SerializeField] private Text _text;
    [SerializeField] private Toggle _toggle;
    [SerializeField] private AtlasImage _teck;
    private int _index;
    private DorteTor.ShopViewController _shopVc;

    public void SetInfo(int index, DorteTor.ShopViewController shopVc, int cateIndex)
    {
        _index = index;
        _shopVc = shopVc;
        _text.text = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("Tab_Category_{0}", cateIndex), eTextCategory.Shop);
    }

    public void SetToggle(bool active)
    {
        _toggle.isOn = active;
    }

    public void OnToggle(bool value)
    {
        // Switching off is ignored, so only the newly selected tab reports; SetInfo must run first
        // or _shopVc is null.
        if (!value)
        {
            return;
        }
        
        BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
        _shopVc.TabCategoryToggleEvent(_index);
    }
}
