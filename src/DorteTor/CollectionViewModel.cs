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
    }
}
