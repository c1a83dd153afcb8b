/*
 * Holds the main UI canvas references. It sets the top info bar's visibility and mode per page,
 * toggles the inner loading object, and sizes or parents elements relative to the canvas root. As
 * the ILoadingStepper, it answers StartLoading and FinishLoading with the loading object, while
 * SetLoadingStep has an empty body.
 */
using BaseFrame;
using DorteTor;
using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
    public class BF_UiManager : BF_Singleton_MonoBehaviour<BF_UiManager>, ILoadingStepper
    {
        [SerializeField] private RectTransform uiRectTransform;

        public FF_TopInfo topInfo;

        [SerializeField]
        private GameObject innerLoading;

        public NotifyCompleteMissionObj notifyCompleteMissionObj;

        public NotifyMessage notifyMessage;
        public Popup_NetworkConnectError popupNetworkConnectError;

        public Image[] imageBI;

        Transform LodingTrans;
        private void OnEnable()
        {
            this.topInfo.SetActive(false);
        }
        
        public void PostChangeUI(ePageUi _eUI, GameObject activeObject = null)
        {
            // Title hides the top info bar, InGame leaves its visibility unchanged, and every
            // other page shows it. Lobby and InGame also move activeObject to local z 100, and all
            // other pages switch the bar to Contents mode.
            if (_eUI == ePageUi.Title_Ui)
            {
                this.topInfo.SetActive(false);
            }
            else
            {
                // fishing balloon view 는 topinfo 화면에 따로 배치 시킴 
                if (_eUI == ePageUi.InGame_Ui)
                {
                }
                else
                {
                    this.topInfo.SetActive(true);
                }

                if(_eUI == ePageUi.Lobby_Ui)
                {
                    topInfo.SetMode(eTopInfoMode.Lobby);
                    if(activeObject != null)
                        activeObject.transform.localPosition = new Vector3(0f, 0f, 100f);

                }
                else if (_eUI == ePageUi.InGame_Ui)
                {
                    topInfo.SetMode(eTopInfoMode.InGame);
                    if (activeObject != null)
                        activeObject.transform.localPosition = new Vector3(0f, 0f, 100f);
                }
                else
                {
                    topInfo.SetMode(eTopInfoMode.Contents);
                }

                // 미션 완료 Object는 신경쓰지 않아도 됨
            }
        }


        private void SetInnerLoading(bool _isActive, bool _isActiveBg = true)
        {
            this.innerLoading.SetActive(_isActive);
        }

         public void SetLoading(bool _isActive)
        {
            SetInnerLoading(_isActive, false);
        }

        public void StartLoading()
        {
            SetLoading(true);
        }

        public void SetLoadingStep(float value)
        {
        }

        public void FinishLoading()
        {
            SetLoading(false);
        }

        public void ExtendScreenFullSize(Image  _image)
        {
            // Unlike the GameObject overload, this one does not fill a null uiRectTransform. It
            // needs the serialized field set, or one of the other two methods called first.
            _image.rectTransform.sizeDelta = new Vector2(uiRectTransform.sizeDelta.x, uiRectTransform.sizeDelta.y);
        }

        public void ExtendScreenFullSize(GameObject _go)
        {
            if(uiRectTransform == null)
                uiRectTransform = (RectTransform)this.rectTransform();

            ((RectTransform)_go.transform).sizeDelta = new Vector2(uiRectTransform.sizeDelta.x, uiRectTransform.sizeDelta.y);
        }

        public Vector2 GetScreenFullSize()
        {
            if (uiRectTransform == null)
                uiRectTransform = (RectTransform)this.rectTransform();

            return uiRectTransform.sizeDelta;
        }

        public void SetUiCanvasChild(Transform _trans)
        {
            // Reparents the element under this canvas and resets its local position and scale.
            // Moving it to topInfo's sibling index shifts topInfo one place later, so topInfo
            // draws on top. _trans must carry a RectTransform.
            _trans.SetParent(transform);

            _trans.localPosition = Vector3.zero;
            _trans.localScale = Vector3.one;

            _trans.gameObject.GetComponent<RectTransform>().SetSiblingIndex(BF_UiManager.Instance.topInfo.GetSiblingIndex());
        }
        
    }
}
