/*
 * Reward item cell used in mission lists. SetData shows the cell and fills the icon and "x<count>"
 * from the daily table's reward arrays at _arrIndex. SetActive hides or shows it, as
 * MissionAchieveObj does on tab change.
 */
using UnityEngine;
using UnityEngine.UI;
using DorteTor.Data;
using BaseFrame;
using DigitalOpus.MB.Core;
using DG.Tweening;

namespace DorteTor
{
    /// <summary>
    /// 미션리스트 칸에 아이템이 바인딩 되는 친구.
    /// 데일리뿐 아니라 도전과제도 사용한다.
    /// </summary>
    public class DailyCompleteRewardListUnit : MonoBehaviour
    {
        [SerializeField] private AtlasImage iconItem;
        [SerializeField] private Text textRewradInfo;

        public void SetActive(bool _isActive)
        {
            gameObject.SetActive(_isActive);
        }

        public void SetData(int _arrIndex, tb_MissionDaily _tbMissionDaily)
        {
            SetActive(true);

            // Uses the item sprite name only, and _arrIndex must be valid for both RewardIndex and
            // RewardCount.
            iconItem.spriteName = ResourceHelper.ItemSpriteName(_tbMissionDaily.RewardIndex[_arrIndex]);
            textRewradInfo.text = string.Format("x{0}", _tbMissionDaily.RewardCount[_arrIndex]);
        }
    }
}
