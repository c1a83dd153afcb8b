/*
 * Keeps the player's counters and currency balances as UniRx reactive properties so that UI
 * subscribers see each change. UpdatePlayer copies a server player record into this model, into
 * the shared data manager and into the profile view model, then re-registers the hook-full local
 * push. The balances for coin, pearl, coral, hook and the other items live in one dictionary whose
 * keys are fixed by the constructor. The Set, Add and Get wrappers all go through it, so an item
 * missing from the dictionary is ignored on write and reads as 0.
 */
using System;
using System.Collections.Generic;
using BaseFrame;
using DorteTor.Data;
using UniRx;
using UnityEngine;
using DorteTor.Service.Param;

namespace DorteTor
{
    public class PlayerViewModel
    {
        /// <summary>
        /// Subscribers are notified only when a Set method assigns a different value, because a
        /// UniRx ReactiveProperty skips equal values by default.
        /// </summary>
        public readonly IntReactiveProperty WatchIndex;
        public readonly IntReactiveProperty MailCount;
        public readonly IntReactiveProperty MissionRewardCount;
        public readonly IntReactiveProperty PartnerFishingResultCount;
        public readonly IntReactiveProperty FishCollectionRewardCount;

        /// <summary>
        /// Only the seven keys added in the constructor ever exist, because no method inserts new
        /// keys.
        /// </summary>
        public readonly Dictionary<BF_Enum.eConsumeItem, IntReactiveProperty> _consumeDict;
        public readonly IntReactiveProperty MaxHook;

        /// <summary>
        /// hookChargeTime is an absolute moment (now plus the remaining seconds), while
        /// hookChargeRemainTime keeps the raw server seconds as they were at the last UpdatePlayer.
        /// </summary>
        public DateTime hookChargeTime;
        public int hookChargeRemainTime;

        public readonly BoolReactiveProperty stageTierLock;

        public PlayerViewModel()
        {
            WatchIndex = new IntReactiveProperty();
            MailCount = new IntReactiveProperty();
            MissionRewardCount = new IntReactiveProperty();
            PartnerFishingResultCount = new IntReactiveProperty();
            FishCollectionRewardCount = new IntReactiveProperty();
            stageTierLock = new BoolReactiveProperty();
            // MaxHook starts at 0, so IsMaxHook returns true for any hook count of 0 or more until
            // UpdatePlayer supplies the real maximum.
            MaxHook = new IntReactiveProperty(0);

            _consumeDict = new Dictionary<BF_Enum.eConsumeItem, IntReactiveProperty>
            {
                {BF_Enum.eConsumeItem.Hook, new IntReactiveProperty(0) },
                {BF_Enum.eConsumeItem.Coin, new IntReactiveProperty(0) },
                {BF_Enum.eConsumeItem.Coral, new IntReactiveProperty(0) },
                {BF_Enum.eConsumeItem.Pearl, new IntReactiveProperty(0) },
                {BF_Enum.eConsumeItem.FriendShip, new IntReactiveProperty(0) },
                {BF_Enum.eConsumeItem.Cash, new IntReactiveProperty(0) },
                {BF_Enum.eConsumeItem.Exp, new IntReactiveProperty(0) },// not use count
            };
        }

        public void SetStageTierLock(bool isActive)
        {
            stageTierLock.Value = isActive;
        }

        public void SetWatchIndex(int _watchIndex)
        {
            WatchIndex.Value = _watchIndex;
        }

        public void SetMailCount(int _count)
        {
            MailCount.Value = _count;
        }

        public void SetMissionRewardCount(int _missionRewardCount)
        {
            MissionRewardCount.Value = _missionRewardCount;
        }
        public void SetFishCollectionRewardCount(int _count)
        {
            FishCollectionRewardCount.Value = _count;
        }

        public void SetPartnerFishingResultCount(int _count)
        {
            PartnerFishingResultCount.Value = _count;
        }

        /// <summary>
        /// The step order matters: MaxHook and the hook balance must both be updated before the
        /// IsMaxHook check near the end, because that check reads them.
        /// </summary>
        public void UpdatePlayer(Player player)
        {
            BF_DataManager.Instance.playerData.SetPlayerLevel(player.level);
            BF_DataManager.Instance.playerData.SetPlayerTotalExp(player.exp);
            BF_DataManager.Instance.playerData.SetPlayerTier(player.tier);
            BF_DataManager.Instance.playerData.SetUserNickName(player.nickname);
            BF_DataManager.Instance.playerData.SetPlayerNameCheck(player.name_check);
            MyProfileViewModel model = GameIoc.ViewModel.GetInstance<MyProfileViewModel>();
            model.SetGradeLevel(player.grade);
            model.SetGradeTotalExp(player.grade_exp);

            BF_DataManager.Instance.playerData.SetInventorySlotCount(player.bag_size);
            BF_DataManager.Instance.playerData.SetInventorySlotAddTimes(player.bag_count);

            MaxHook.Value = player.hook_max;
            hookChargeRemainTime = player.hook_charge_remain;
            // For example, a hook_charge_remain of 90 gives a hookChargeTime of 90 seconds after
            // the current time reported by BF_Util.
            hookChargeTime = BF_Util.GetNowDateTime().AddSeconds(player.hook_charge_remain);

            SetCoin(player.coin);
            SetPearl(player.pearl);
            SetCoral(player.coral);
            SetHook(player.hook);

            // Any earlier hook push is cancelled first, so a player who is now at the maximum
            // keeps no stale notification.
            PlatformService.Adbrix.UnregisterLocalPush((int)NOTI_TYPE.HOOK);

            if (!GameIoc.PlayerViewModel.IsMaxHook())
            {
                int max = GameIoc.PlayerViewModel.MaxHook.Value;
                // The hook that is currently charging finishes after hook_charge_remain seconds,
                // and each hook after it needs HOOK_CHARGE_TIME. With max 5 and hook 2, diffCount
                // is 2, so the push fires after 2 × HOOK_CHARGE_TIME + hook_charge_remain seconds.
                int diffCount = max - (player.hook + 1);
                int remainSeconds = (diffCount * BF_Define.HOOK_CHARGE_TIME) + player.hook_charge_remain;
                string message = BF_Localization.Instance.GetText("Push_Hook_Full", eTextCategory.Push);

                PlatformService.Adbrix.RegisterLocalPush(message, remainSeconds, (int)NOTI_TYPE.HOOK);
            }
        }

        public void SetConsumeItem(BF_Enum.eConsumeItem item, int amount)
        {
            // An item that is not a dictionary key is silently ignored.
            if (_consumeDict.ContainsKey(item) == false)
                return;

            _consumeDict[item].Value = amount;
        }

        public void SetConsumeItem(int item, int amount)
        {
            // The int is cast with no range check; a value with no dictionary key then falls
            // through to the ignored case.
            BF_Enum.eConsumeItem eConsume = (BF_Enum.eConsumeItem)item;
            SetConsumeItem(eConsume, amount);
        }

        public void AddConsumeItem(BF_Enum.eConsumeItem item, int amount)
        {
            if (_consumeDict.ContainsKey(item) == false)
                return;

            // Nothing clamps the result, so a negative amount can push a balance below zero.
            _consumeDict[item].Value += amount;
        }

        public void AddConsumeItem(int item, int amount)
        {
            BF_Enum.eConsumeItem eConsume = (BF_Enum.eConsumeItem)item;
            AddConsumeItem(eConsume, amount);
        }

        public int GetConsumeItemCount(BF_Enum.eConsumeItem item)
        {
            int ret = 0;
            // Unknown items read as 0 instead of throwing.
            ret = _consumeDict.ContainsKey(item) ? _consumeDict[item].Value : 0;

            return ret;
        }

        public int GetConsumeItemCount(int item)
        {
            BF_Enum.eConsumeItem eConsume = (BF_Enum.eConsumeItem)item;
            return GetConsumeItemCount(eConsume);
        }

        public bool CompareConsumeItemCount(BF_Enum.eConsumeItem item, int amount)
        {
            //소모 아이템보다 가지고 있는 경우 true
            int count = GetConsumeItemCount(item);
            // Returns true when the held count covers the cost. For example, a count of 3 passes
            // for amounts up to 3 and fails for 4; an amount of 0 passes even for unknown items.
            return amount <= count;
        }

        public bool CompareConsumeItemCount(int item, int amount)
        {
            //소모 아이템보다 가지고 있는 경우 true
            int count = GetConsumeItemCount(item);
            return amount <= count;
        }

        //돈 추가, 설정
        public void SetCoin(int _value)
        {
            SetConsumeItem(BF_Enum.eConsumeItem.Coin, _value);
        }

        public void AddCoin(int _add)
        {
            AddConsumeItem(BF_Enum.eConsumeItem.Coin, _add);
        }

        public int GetCoin()
        {
            return GetConsumeItemCount(BF_Enum.eConsumeItem.Coin);
        }

        //진주 추가,설정
        public void SetPearl(int _value)
        {
            SetConsumeItem(BF_Enum.eConsumeItem.Pearl, _value);
        }

        public void AddPearl(int _add)
        {
            AddConsumeItem(BF_Enum.eConsumeItem.Pearl, _add);
        }
        public int GetPearl()
        {
            return GetConsumeItemCount(BF_Enum.eConsumeItem.Pearl);
        }

        //산호 추가,설정
        public void SetCoral(int _value)
        {
            SetConsumeItem(BF_Enum.eConsumeItem.Coral, _value);
        }

        public void AddCoral(int _add)
        {
            AddConsumeItem(BF_Enum.eConsumeItem.Coral, _add);
        }
        public int GetCoral()
        {
            return GetConsumeItemCount(BF_Enum.eConsumeItem.Coral);
        }
        //낚시바늘 추가,설정
        public void SetHook(int _value)
        {
            SetConsumeItem(BF_Enum.eConsumeItem.Hook, _value);
        }
        public void AddHook(int _add)
        {
            AddConsumeItem(BF_Enum.eConsumeItem.Hook, _add);
        }
        public int GetHook()
        {
            return GetConsumeItemCount(BF_Enum.eConsumeItem.Hook);
        }

        public bool IsMaxHook()
        {
            // Uses <=, so holding more hooks than the maximum (7 with a maximum of 5) still counts
            // as full.
            return MaxHook.Value <= GetHook();
        }

        public ReadOnlyReactiveProperty<int> GetConsumeItemReactive(BF_Enum.eConsumeItem item)
        {
            // Each call builds a new read-only wrapper over the same property; unknown items
            // return null, so callers must check for it.
            return _consumeDict.ContainsKey(item) ? _consumeDict[item].ToReadOnlyReactiveProperty() : null;
        }

    }
}
