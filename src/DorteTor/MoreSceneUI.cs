using BaseFrame;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    /// <summary>
    /// The "more games" view (prefab "Prefabs/0_Pool/UI/MoreSceneUI"): the studio's game with its
    /// store page, and the link to the studio's page in the store. Its close button ends the view;
    /// the title, which waits for isMoreGameClose, then goes on.
    /// </summary>
    public class MoreSceneUI : MonoBehaviour
    {
        // The studio's page, as the lobby opens it when there is no more-games view.
        private const string STORE_URL = "https://play.google.com/store/apps/dev?id=DEVELOPER_ID";

        [SerializeField] private Text _gameName;
        [SerializeField] private Button _gameButton;
        [SerializeField] private Button _storeButton;

        private void Awake()
        {
            _gameName.text = BF_Localization.Instance.GetText("Title_AppName", eTextCategory.Title);
            _gameButton.onClick.AddListener(() => Application.OpenURL(BF_Util.GetMarketUrl()));
            _storeButton.onClick.AddListener(() => Application.OpenURL(STORE_URL));
        }

        public void OnClickClose()
        {
            BF_App.Instance.isMoreGameClose = true;
            Destroy(gameObject);
        }
    }
}
