using System.Collections.Generic;
using BaseFrame;
using UnityEngine;

namespace DorteTor.Model
{
    /// <summary>
    /// Status effects the partner's skills put on the hooked fish (a stun, ...). A skill reserves a
    /// status; the next fight update starts it, and it plays for STATUS_PLAY_TIME seconds.
    /// </summary>
    public class FishStatusData
    {
        public const float STATUS_PLAY_TIME = 3f;

        private readonly List<KeyValuePair<eFishStatusType, eFishStatusBuffType>> _reserved = new List<KeyValuePair<eFishStatusType, eFishStatusBuffType>>();
        private readonly Dictionary<eFishStatusType, float> _playTimes = new Dictionary<eFishStatusType, float>();

        public void Init(FF_InGame_Ui _inGame)
        {
            InitFishStatus();
        }

        public void InitFishStatus()
        {
            _reserved.Clear();
            _playTimes.Clear();
        }

        public void SetReserveFishStatus(int _statusIndex, eFishStatusBuffType _buffType)
        {
            _reserved.Add(new KeyValuePair<eFishStatusType, eFishStatusBuffType>((eFishStatusType)_statusIndex, _buffType));
        }

        /// <summary>
        /// Starts the reserved statuses (a status already playing starts over) and ends those whose
        /// time ran out.
        /// </summary>
        public void UpdateFishStatus()
        {
            foreach (var reserved in _reserved)
                _playTimes[reserved.Key] = STATUS_PLAY_TIME;
            _reserved.Clear();

            List<eFishStatusType> playing = new List<eFishStatusType>(_playTimes.Keys);
            foreach (eFishStatusType status in playing)
            {
                float remain = _playTimes[status] - Time.deltaTime;
                if (remain <= 0f)
                    _playTimes.Remove(status);
                else
                    _playTimes[status] = remain;
            }
        }

        public bool IsPlayFishStatusType(eFishStatusType _statusType)
        {
            return _playTimes.ContainsKey(_statusType);
        }
    }
}
