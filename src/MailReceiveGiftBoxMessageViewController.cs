/*
 * Gift-box reward popup animated with DOTween. It starts invisible and ignores input. Open fills
 * the sender, item name and amount, then scales the panel from 0.7 to 1 and fades it in over 0.2
 * seconds, taking input only once the fade ends. Close drops input at once and plays the reverse
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DorteTor.Data;
using DG.Tweening;

using BaseFrame;

public class MailReceiveGiftBoxMessageViewController : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup _canvasGroup;

    [SerializeField]
    private RectTransform _popupPanel;

    [SerializeField]
    private Color _senderColor;

    [SerializeField]
    private Text _messageText;

    [SerializeField]
    private Text _itemNameText;

    [SerializeField]
    private Text _itemAmountText;

    [SerializeField]
    private RawImage _itemThumbnailImage;

    [SerializeField]
    private Button _closeButton;

    private void Awake()
    {
        // Invisible and click-through until Open runs.
        _canvasGroup.interactable = false;
        _canvasGroup.blocksRaycasts = false;

        _canvasGroup.alpha = 0.0f;

        _closeButton.onClick.AddListener(OnClickClose);
    }

    public void Open(MailDataInfo _mailDataInfo)
    {
        tb_ItemEx item = TableData.Instance.GetItem(_mailDataInfo.itemIndex);

        _messageText.text = string.Format("<color={0}>{1}</color>님의 선물상자에서 아이템을 획득하였습니다.", _senderColor.ToRGBHex(), _mailDataInfo.sender_name);
        _itemAmountText.text = string.Format("x{0}", _mailDataInfo.itemCount);
        _itemNameText.text = item.GetName();
        _popupPanel.localScale = new Vector3(0.7f, 0.7f, 1);
        
        _popupPanel.DOScale(new Vector3(1, 1, 1), 0.2f);

        // Input is enabled only when the fade completes, so clicks during the fade-in are ignored.
        _canvasGroup.DOFade(1.0f, 0.2f).OnComplete(() =>
        {
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;
        });
    }

    private void OnClickClose()
    {
        // Input is cut before the tweens start, so the close button cannot fire again while the
        // panel fades out.
        _canvasGroup.interactable = false;
        _canvasGroup.blocksRaycasts = false;

        _popupPanel.DOScale(new Vector3(0.7f, 0.7f, 1), 0.2f);
        _canvasGroup.DOFade(0.0f, 0.2f);
    }
}
