using System.Collections.Generic;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service;
using DorteTor.Service.Param;
using UnityEngine;

namespace DorteTor.Model
{
    /// <summary>
    /// The player's own state kept between scenes: level, tier, bag size, the selected stage and the
    /// per-stage predator radar and retry state.
    /// </summary>
    public class PlayerData : IUserData
    {
        private const string KEY_LAST_PLAY_STAGE_LIST_INDEX = "KEY_LAST_PLAY_STAGE_LIST_INDEX";

        public int tier;

        private bool _playerNameCheck;
        private int _inventorySlotCount;
        private int _inventorySlotAddTimes;
        private tb_Stage _tbStage;

        private readonly Dictionary<int, PredatorRadarData> _predatorRadars = new Dictionary<int, PredatorRadarData>();
        private readonly Dictionary<int, PredatorRateInfo> _radarRates = new Dictionary<int, PredatorRateInfo>();
        private readonly Dictionary<int, int> _retryCounts = new Dictionary<int, int>();

        public void SetPlayerLevel(int _level)
        {
            _playerLevel.Value = _level;
        }

        public void SetPlayerTotalExp(int _exp)
        {
            totalPlayerExp = _exp;
        }

        public void SetPlayerTier(int _tier)
        {
            tier = _tier;
        }

        public int GetPlayerTier()
        {
            return tier;
        }

        public void SetPlayerNameCheck(bool _check)
        {
            _playerNameCheck = _check;
        }

        public bool GetPlayerNameCheck()
        {
            return _playerNameCheck;
        }

        public void SetInventorySlotCount(int _count)
        {
            _inventorySlotCount = _count;
        }

        public int GetInventorySlotCount()
        {
            return _inventorySlotCount;
        }

        public void SetInventorySlotAddTimes(int _times)
        {
            _inventorySlotAddTimes = _times;
        }

        public int GetInventorySlotAddTimes()
        {
            return _inventorySlotAddTimes;
        }

        /// <summary>
        /// One purchase adds the slots of its step in ADD_INVENTORY_SLOT_COUNT and counts the step.
        /// </summary>
        public void AddInventorySlotCount()
        {
            if (IsMaxInventorySlot())
                return;

            _inventorySlotCount += BF_Define.ADD_INVENTORY_SLOT_COUNT[_inventorySlotAddTimes];
            _inventorySlotAddTimes++;
        }

        public bool IsMaxInventorySlot()
        {
            return BF_Define.ADD_INVENTORY_SLOT_COUNT.Length <= _inventorySlotAddTimes;
        }

        public void SetStageData(tb_Stage _stage)
        {
            _tbStage = _stage;
        }

        public tb_Stage GetTbStage()
        {
            return _tbStage;
        }

        /// <summary>
        /// The per-stage state the stage select reply sends: retries left and predator rates.
        /// </summary>
        public void UpdateStageExtra(StageSelectService.ResponseContext _res)
        {
            if (_res.stage_extras == null)
                return;

            foreach (StageExtra extra in _res.stage_extras)
            {
                SetRetryCount(extra.stage_idx, extra.retry_count);
                SetRadarRate(extra.stage_idx, extra.predator_rate);
            }
        }

        public void SaveLastPlayStageListIndex(int _listIndex)
        {
            PlayerPrefs.SetInt(KEY_LAST_PLAY_STAGE_LIST_INDEX, _listIndex);
            PlayerPrefs.Save();
        }

        public int LoadLastPlayStageListIndex()
        {
            return PlayerPrefs.GetInt(KEY_LAST_PLAY_STAGE_LIST_INDEX, 0);
        }

        /// <summary>
        /// The equipped items' abilities of the type plus the item set bonus of that type.
        /// </summary>
        public float GetTotalAbility(BF_Enum.eAbilityType _abilityType)
        {
            ItemData itemData = BF_DataManager.Instance.itemData;
            float total = 0f;
            foreach (ItemInfo item in GameIoc.InventoryViewModel.GetEquipItemList())
            {
                total += GameIoc.InventoryViewModel.GetHaveItemAbility(item, (int)_abilityType, 0);
            }

            total += itemData.GetItemSetAbility(_abilityType);
            return total;
        }

        /// <summary>
        /// The reel's elasticity, a fraction as tb_Item holds it: 0.2 is 20%.
        /// </summary>
        public float GetReelSpeed()
        {
            return GetTotalAbility(BF_Enum.eAbilityType.Elasticity);
        }

        public PredatorRadarData GetPredatorRadar(int _stageIndex)
        {
            PredatorRadarData data;
            if (_predatorRadars.TryGetValue(_stageIndex, out data) == false)
            {
                data = new PredatorRadarData();
                data.stageIndex = _stageIndex;
                data.selectRadarCostType = BF_Enum.eRadarCostType.Gold;
                _predatorRadars.Add(_stageIndex, data);
            }

            return data;
        }

        /// <summary>
        /// Keeps a copy, so later edits of the popup's working copy don't reach the stored one. The
        /// selected cost is the chosen radar's payment: its ticket, or else (Default) its coins.
        /// </summary>
        public void SetPredatorRadar(PredatorRadarData _data)
        {
            PredatorRadarData data = GetPredatorRadar(_data.stageIndex);
            data.active = _data.active;
            data.radarType = _data.radarType;
            data.selectRadarCostType = _data.radarCostType[(int)_data.radarType] == BF_Enum.eRadarCostType.Ticket ? BF_Enum.eRadarCostType.Ticket : BF_Enum.eRadarCostType.Gold;
            _data.radarCostType.CopyTo(data.radarCostType, 0);
            _data.failCount.CopyTo(data.failCount, 0);
        }

        public void AddPredatorRadarFailCount(int _stageIndex)
        {
            PredatorRadarData data = GetPredatorRadar(_stageIndex);
            if (data.active)
                data.failCount[(int)data.radarType]++;
        }

        public void ResetPredatorRadarFailCount(int _stageIndex)
        {
            PredatorRadarData data = GetPredatorRadar(_stageIndex);
            data.failCount[(int)data.radarType] = 0;
        }

        public void SetRadarRate(int _stageIndex, PredatorRateInfo _rateInfo)
        {
            _radarRates[_stageIndex] = _rateInfo;
        }

        /// <summary>
        /// The rate the server last sent for the stage and radar type; 0 before any.
        /// </summary>
        public int GetRadarRate(int _stageIndex, int _radarType)
        {
            PredatorRateInfo rateInfo;
            if (_radarRates.TryGetValue(_stageIndex, out rateInfo) == false || rateInfo == null || rateInfo.rates == null)
                return 0;

            return _radarType < rateInfo.rates.Count ? rateInfo.rates[_radarType] : 0;
        }

        public void SetRetryCount(int _stageIndex, int _count)
        {
            _retryCounts[_stageIndex] = _count;
        }

        public int GetRetryCount(int _stageIndex)
        {
            int count;
            return _retryCounts.TryGetValue(_stageIndex, out count) ? count : 0;
        }
    }
}
