/*
 * Shows buff icons as copies of _buffPrefeb under _content. Setup drops any earlier subscription,
 * subscribes to ChangePartnerBuff messages so each one rebuilds the list, and builds it once;
 * Release clears the icons and disposes the subscription. A rebuild destroys the current children
 * and, when _visiblePartnerBuff is set, adds one icon per partner buff.
 */
using BaseFrame;
using UniRx;
using UnityEngine;
using UnityEngine.U2D;

namespace DorteTor
{
    public partial class AllBuffListViewController : MonoBehaviour
    {
        [SerializeField] private GameObject _buffPrefeb;
        [SerializeField] private Transform _content;
        [SerializeField] private bool _visiblePartnerBuff;
        [SerializeField] private bool _visibleWorldBuff;
        [SerializeField] private bool _visibleStageBuff;
        
        public void Setup()
        {
            // Disposing first keeps repeated Setup calls from stacking subscriptions that would
            // refresh several times per message.
            DisposableManager.Dispose(this);
            
            DisposableManager.Add(this, MessageBroker.Default.Receive<ChangePartnerBuff>().Subscribe(_ =>
            {
                this.Refresh();                   
            }));
            
            this.Refresh();
        }

        public void Release()
        {
            this.ClearList();
            DisposableManager.Dispose(this);
        }

        private void Refresh()
        {
            this.ClearList();

            if (_visiblePartnerBuff)
            {
                this.SetupPartnerBuff();
            }            
        }

        private void ClearList()
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed during the
            // loop and every child is reached.
            for (int i = 0; i < _content.childCount; i++)
            {
                Destroy(_content.GetChild(i).gameObject);
            }
        }
        
        //동료 버프
        private void SetupPartnerBuff()
        {
            var viewModel = GameIoc.ViewModel.GetInstance<PartnerViewModel>();
            var buffList = viewModel.GetBuffSpriteIdList();
            // Each entry pairs an atlas with a sprite name, and both are copied onto the icon's
            // AtlasImage.
            foreach (var item in buffList)
            {
                var obj = GameObject.Instantiate(_buffPrefeb);
                obj.transform.SetParentLocalReset(_content.transform);
                obj.SetActive(true);
                var image = obj.GetComponentInChildren<AtlasImage>();
                image.atlas = item.Item1;
                image.spriteName = item.Item2;
            }
        }
    }
}
