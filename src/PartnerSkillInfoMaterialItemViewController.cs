/*
 * A single material cell in a partner skill upgrade view. Set chooses the partner-item or general
 * item atlas and shows owned versus required amounts. A tap opens the common item info popup for
 * the stored index.
 */
using BaseFrame;
using DorteTor;
using UnityEngine;
using UnityEngine.UI;

public class PartnerSkillInfoMaterialItemViewController : MonoBehaviour 
{
    [SerializeField] private AtlasImage _imageMaterialIcon;
    [SerializeField] private Text _materialText;
    [SerializeField] private Button _button;

    private int itemIndex;

    private void Awake()
    {
        _button.onClick.AddListener(ButtonImage);
    }

    /// <summary>
    /// have and Amount are numeric strings, and int.Parse throws if either is not an integer. When
    /// fewer are owned than needed, the owned number is wrapped in red rich-text color, e.g. "2"
    /// and "5" show a red 2 followed by "/5".
    /// </summary>
    public void Set(int itemType, bool isPartnerAtlas, int spriteIndex, string have, string Amount)
    {
        itemIndex = spriteIndex;
        
        if (isPartnerAtlas)
        {
            _imageMaterialIcon.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.PartnerItem);
            _imageMaterialIcon.spriteName = DorteTor.ResourceHelper.GetPartnerBuffName(spriteIndex);
        }
        else
        {
            _imageMaterialIcon.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.Item);
            _imageMaterialIcon.spriteName = DorteTor.ResourceHelper.ItemSpriteName(itemType, spriteIndex);
        }

        if(int.Parse(have) >= int.Parse(Amount))
            _materialText.text = have + "/" + Amount;
        else
            _materialText.text = "<color=#ff0000>" + have + "</color>" + "/" + Amount;
    }
    /// <summary>
    /// Opens the item info popup with the index saved by Set.
    /// </summary>
    public void ButtonImage()
    {
        var popup = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo, null);
        popup.Open(itemIndex, eCommonItemInfo_ButtonType.Normal);
    }
}
