using System.Collections.Generic;
using DorteTor.Service.Param;

namespace DorteTor
{
    /// <summary>
    /// The fish collection: the player's best length and the world record of each fish.
    /// </summary>
    public class CollectionViewModel
    {
        private readonly Dictionary<int, FishWRPInfo> _fishWRInfos = new Dictionary<int, FishWRPInfo>();

        /// <summary>
        /// A fish without a record reads as never caught and with no world record.
        /// </summary>
        public FishWRPInfo GetFishInfoWR(int _fishIndex)
        {
            FishWRPInfo info;
            if (_fishWRInfos.TryGetValue(_fishIndex, out info) == false)
            {
                info = new FishWRPInfo { fish_idx = _fishIndex };
                _fishWRInfos.Add(_fishIndex, info);
            }

            return info;
        }

        /// <summary>
        /// The records the server keeps, as the lobby data hands them over.
        /// </summary>
        public void UpdateFishInfos(List<FishWRPInfo> _infos)
        {
            _fishWRInfos.Clear();
            foreach (FishWRPInfo info in _infos)
                _fishWRInfos[info.fish_idx] = info;
        }

        /// <summary>
        /// A landing's reply: the fish's best length and its world record.
        /// </summary>
        public void UpdateFishInfo(int _fishIndex, float _maxLength, FishRecord _worldRecord)
        {
            FishWRPInfo info = GetFishInfoWR(_fishIndex);
            info.player_max_length = _maxLength;
            info.world_record = _worldRecord;
        }
    }
}
