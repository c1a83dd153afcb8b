using System.Collections.Generic;
using System.Linq;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service;
using DorteTor.Service.Param;
using UniRx;

namespace DorteTor
{
    /// <summary>
    /// Partner fishing: the stages a partner can be sent to and the catches under way. Each catch
    /// keeps one partner rod busy until its result is taken.
    /// </summary>
    public class PartnerFishingViewModel
    {
        /// <summary>
        /// The hooks the next cast will bait with; the casting row edits it.
        /// </summary>
        public readonly IntReactiveProperty _needleCount = new IntReactiveProperty(0);

        private readonly List<PartnerFishingStageDesc> _stages = new List<PartnerFishingStageDesc>();
        private readonly List<PartnerFishingFightingDesc> _fightings = new List<PartnerFishingFightingDesc>();
        private int _hookMaxMultiple = 1;

        /// <summary>
        /// The stages open to the player's tier, listed anew for each showing of the popup (the
        /// unlock guide shows it without asking the server first); a cast may take up to the hook
        /// multiple of the server's last info, one before any.
        /// </summary>
        public List<PartnerFishingStageDesc> GetFishingStages()
        {
            _stages.Clear();
            int tier = BF_DataManager.Instance.playerData.GetPlayerTier();
            foreach (tb_Stage stage in tb_Stage.Objects.Skip(1).Where(x => x.TierMatch <= tier))
            {
                _stages.Add(new PartnerFishingStageDesc
                {
                    Stage = stage,
                    CostHook = stage.CostHook,
                    HookMaxMultiple = _hookMaxMultiple
                });
            }
            return _stages;
        }

        public PartnerFishingStageDesc GetFishingStage(int _stageIndex)
        {
            return _stages.Find(x => x.Stage.Index == _stageIndex);
        }

        public IEnumerable<PartnerFishingFightingDesc> GetFightingList(int _stageIndex)
        {
            return _fightings.Where(x => x.StageIndex == _stageIndex);
        }

        public int GetFightingCount(int _stageIndex)
        {
            return _fightings.Count(x => x.StageIndex == _stageIndex);
        }

        public PartnerFishingFightingDesc GetFightingDesc(int _bitingIdx)
        {
            return _fightings.Find(x => x.BitingInfo.idx == _bitingIdx);
        }

        public int GetUsedRodAmount()
        {
            return _fightings.Count;
        }

        private void AddFighting(PartnerBitingInfo _bitingInfo)
        {
            _fightings.RemoveAll(x => x.BitingInfo.idx == _bitingInfo.idx);
            _fightings.Add(new PartnerFishingFightingDesc
            {
                StageIndex = _bitingInfo.stage_idx,
                BitingInfo = _bitingInfo,
                State = PartnerFishingFightingState.Fighting
            });
        }

        #region 요청
        /// <summary>
        /// The hook multiple a cast may take and the catches under way.
        /// </summary>
        public WaitForResponse RequestFishing()
        {
            var service = PartnerFishingInfoService.Spawn();
            return service.Request(true).OnSuccess(res =>
            {
                _hookMaxMultiple = res.hook_max_multiple;

                _fightings.Clear();
                foreach (PartnerBitingInfo biting in res.biting_infos)
                    AddFighting(biting);
            });
        }

        public WaitForResponse<PartnerFishingCastingService, PartnerFishingCastingService.ResponseContext> RequestFishingCasting(int _stageIndex, int _partnerIndex, int _hookMultiple)
        {
            var service = PartnerFishingCastingService.Spawn();
            service.Context.stage_idx = _stageIndex;
            service.Context.partner_idx = _partnerIndex;
            service.Context.hook_multiple = _hookMultiple;
            return service.Request(true).OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                AddFighting(res.biting_info);
            });
        }

        /// <summary>
        /// Ends a catch at once, paying with a ticket (cost type 1) or coral (0).
        /// </summary>
        public WaitForResponse RequestFishingImmediateComplete(PartnerFishingFightingDesc _fightingDesc, int _costType)
        {
            var service = PartnerFishingCompleteService.Spawn();
            service.Context.biting_idx = _fightingDesc.BitingInfo.idx;
            service.Context.cost_type = _costType;
            return service.Request(true).OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                _fightingDesc.BitingInfo = res.biting_info;
                _fightingDesc.State = PartnerFishingFightingState.Result;
            });
        }

        /// <summary>
        /// Takes a finished catch: the rod is free again and the rewards are given.
        /// </summary>
        public WaitForResponse<PartnerFishingResultService, PartnerFishingResultService.ResponseContext> RequestFishingResult(PartnerFishingFightingDesc _fightingDesc)
        {
            var service = PartnerFishingResultService.Spawn();
            service.Context.biting_idx = _fightingDesc.BitingInfo.idx;
            return service.Request(true).OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                _fightings.Remove(_fightingDesc);
            });
        }

        public WaitForResponse RequestFishingPut(int _bitingIdx)
        {
            var service = PartnerFishingPutService.Spawn();
            service.Context.biting_idx = _bitingIdx;
            return service.Request(true).OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                GameIoc.ViewModel.GetInstance<FishTankViewModel>().AddHaveFish(res.fish);
            });
        }

        public WaitForResponse<PartnerFishingSellService, PartnerFishingSellService.ResponseContext> RequestFishingSell(int _bitingIdx)
        {
            var service = PartnerFishingSellService.Spawn();
            service.Context.biting_idx = _bitingIdx;
            return service.Request(true).OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);
            });
        }

        /// <summary>
        /// Presents the caught fish to a partner: its affection and fishbowl grow.
        /// </summary>
        public WaitForResponse RequestFishingAddBowl(int _bitingIdx, int _partnerIndex, int _fishBowlId)
        {
            var service = PartnerFishingAddBowlService.Spawn();
            service.Context.biting_idx = _bitingIdx;
            service.Context.partner_idx = _partnerIndex;
            service.Context.fishbowl_id = _fishBowlId;
            return service.Request(true).OnSuccess(res =>
            {
                GameIoc.PlayerViewModel.UpdatePlayer(res.player);
                GameIoc.PartnerViewModel.UpdatePartnerInfo(res.partner_status);
                GameIoc.PartnerViewModel.ReplaceFishbowl(res.user_fishbowl);
            });
        }
        #endregion
    }
}
