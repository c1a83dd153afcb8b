/*
 * A single reward cell in the fishing result popup's item grid. Set shows the reward's icon,
 * background and count. Tapping the cell opens the common item info popup for that same reward.
 */
using System;
using BaseFrame;
using DorteTor.Data;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    public class PartnerFishingResultItem : MonoBehaviour
    {
        [Serializable]
        private class InspectorProperties
        {
            public AtlasImage Thumbnail;
            public Text Amount;
            public Button Info;
            public RawImage bg;
        }
        
        [SerializeField] private InspectorProperties _inspector;
        
        /// <summary>
        /// The reward last given to Set, which OnClickInfo needs for the info popup.
        /// </summary>
        private Service.Param.RewardItem _rewardItem;

        private void Awake()
        {
            _inspector.Info.onClick.AddListener(OnClickInfo);
        }

        public void Set(Service.Param.RewardItem rewardItem)
        {
            _rewardItem = rewardItem;

            // The tuple supplies the atlas, the sprite name and the background texture, in that
            // order.
            var tuple = ResourceHelper.GetRewardItemTuple(rewardItem.index);
			_inspector.Thumbnail.atlas = tuple.Item1;
			_inspector.Thumbnail.spriteName = tuple.Item2;
			_inspector.bg.texture = tuple.Item3;
            // Amount is optional in the prefab; when it is missing, only the icon is shown. A
            // count of 3 reads "x3".
            if (_inspector.Amount != null)
            {
                _inspector.Amount.text = $"x{rewardItem.count}";
            }
        }

        private void OnClickInfo()
        {
            Popup_CommonItemInfo popup = FlowNavigationHelper.PushPopup<Popup_CommonItemInfo>(ePopupUi.Popup_CommonItemInfo);
            popup.OpenGainItem(_rewardItem.index, _rewardItem.count);
        }
    }
}
