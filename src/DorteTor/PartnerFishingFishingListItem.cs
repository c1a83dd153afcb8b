/*
 * A single fishing-slot row that moves through three panels: Casting, Fighting and Result. Setup
 * picks the partner and the hook amount and then calls ChangeState. Casting sends the cast request
 * and moves the row to Fighting. While in Fighting, a one-second ticker refreshes the countdown
 * until it runs out or instant completion is bought, and the row then moves to Result. The result
 * request hands the bite, its rewards and this row to the result popup under the keys "biting",
 * "reward" and "list_item". The hook amount lives in the shared
 * PartnerFishingViewModel._needleCount, so every row reads and writes the same value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service;
using DorteTor.Service.Param;
using Unity.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DorteTor
{
    public class PartnerFishingFishingListItem : MonoBehaviour
    {
        [Serializable]
        private class PartnerBind
        {
            public RawImage Thumbnail;
        }

        [Serializable]
        private class CastingBind
        {
            public GameObject Parent;
            public Text PartnerName;
            public Text PartnerBuffDesc;
            public Text NeedleAmount;
            public Button ChangePartner;
            public Button UpNeedle;
            public Button DownNeedle;
            public Button Casting;
        }

        [Serializable]
        private class FightingBind
        {
            public GameObject Parent;
            public Text State;
            public Text Time;
            public GameObject Ticket;
            public GameObject Coral;
            public Text CoralAmount;
            public Button ImmediateComplete;
        }

        [Serializable]
        private class ResultBind
        {
            public GameObject Parent;
            public Text Message;
            public Button Result;
        }

        #region Inspector Properties

        /// <summary>
        /// Serialized wiring for the three panels and the partner thumbnail, grouped so that
        /// ChangeState can hide all three parents and then show one.
        /// </summary>
        [SerializeField] private PartnerBind _partnerBind;
        [SerializeField] private CastingBind _castingBind;
        [SerializeField] private FightingBind _fightingBind;
        [SerializeField] private ResultBind _resultBind;

        private Data.tb_Partner _partnerRecord;
        private PartnerFishingStageDesc _desc;
        /// <summary>
        /// Number of CostHook units to spend on a cast. It is kept in step with _needleCount, which
        /// always equals CostHook * _hookMultiple after Setup or a needle button press.
        /// </summary>
        private int _hookMultiple;
        /// <summary>
        /// Position of _partnerRecord inside _partnerArray. OnClickPartnerChange and Casting use it
        /// to step through or jump between partners.
        /// </summary>
        private int _selectedPartnerArrayIndex;
        #endregion

        private PartnerDesc[] _partnerArray;
        /// <summary>
        /// Server-side state of this slot's bite. It is null until one exists, and GetState and the
        /// Fighting countdown read it.
        /// </summary>
        private PartnerFishingFightingDesc _fightingDesc;

        #region Unity Event Functions
        /// <summary>
        /// Wires the buttons once. The coroutine-based handlers are started on this component, so
        /// they stop if it is destroyed.
        /// </summary>
        private void Awake()
        {
            var partnerFishingVm = GameIoc.ViewModel.GetInstance<PartnerFishingViewModel>();
            // Keeps the needle text in sync with the shared count. AddTo(this) ends the
            // subscription when this object is destroyed.
            partnerFishingVm._needleCount.SubscribeToText(_castingBind.NeedleAmount).AddTo(this);

            _castingBind.ChangePartner.onClick.AddListener(OnClickPartnerChange);
            _castingBind.UpNeedle.onClick.AddListener(() => OnChangeValueNeedle(true));
            _castingBind.DownNeedle.onClick.AddListener(() => OnChangeValueNeedle(false));
            _castingBind.Casting.onClick.AddListener(() => StartCoroutine(OnClickCasting()));
            
            _fightingBind.ImmediateComplete.onClick.AddListener(() => StartCoroutine(OnClickImmediateCompletion()));

            _resultBind.Result.onClick.AddListener(() => StartCoroutine(OnClickResult()));
        }
        #endregion

        /// <summary>
        /// Reports Null for a row with no bite record yet, so callers can tell an idle slot from
        /// one in progress.
        /// </summary>
        public PartnerFishingFightingState GetState() => _fightingDesc != null
            ? _fightingDesc.State
            : PartnerFishingFightingState.Null;

        #region For Code
        /// <summary>
        /// Must run before the row is shown, because every handler depends on _desc, _partnerRecord
        /// and _partnerArray set here. The loop finds the given partner in the current partner
        /// list. If it is absent, the previous index (0 by default) stays.
        /// </summary>
        public void Setup(PartnerFishingFightingDesc fightingDesc, PartnerFishingStageDesc desc, Data.tb_Partner partnerRecord, PartnerFishingFightingState state)
        {
            _partnerArray = GameIoc.PartnerViewModel.GetPartners();
            for (int i = 0; i < _partnerArray.Length; i++)
            {
                if (_partnerArray[i].Item.Index != partnerRecord.Index)
                    continue;

                _selectedPartnerArrayIndex = i;
                break;
            }

            _fightingDesc = fightingDesc;
            _desc = desc;
            _partnerRecord = partnerRecord;

            // The shared needle count is reused if it is positive, otherwise one CostHook unit is
            // used. It is then capped at the player's hooks, rounded down to a multiple of
            // CostHook. Example with CostHook 3: a count of 12 and 10 hooks gives 10 - 10 % 3 = 9,
            // so _hookMultiple is 3. If hooks are fewer than CostHook, the result is 0 and the
            // multiple is 0.
            _hookMultiple = 1;
            var originalValue = GameIoc.ViewModel.GetInstance<PartnerFishingViewModel>()._needleCount.Value;
            var retryValue = originalValue > 0 ? originalValue : _desc.CostHook;
            var modifiedValue = retryValue > GameIoc.PlayerViewModel.GetHook()
                ? GameIoc.PlayerViewModel.GetHook() - (GameIoc.PlayerViewModel.GetHook() % _desc.CostHook)
                : retryValue;
            GameIoc.ViewModel.GetInstance<PartnerFishingViewModel>()._needleCount.Value = modifiedValue;
            _hookMultiple = modifiedValue / _desc.CostHook;

            SetupPartner();
            ChangeState(state);
        }

        private void SetupPartner()
        {
            // Loads the small partner texture and the name, then rebuilds the effect text for the
            // partner's current level.
            _partnerBind.Thumbnail.texture = ResourceHelper.GetPartnerTexture(BF_Enum.ePartnerTexture.PartnerSmall, _partnerRecord.Index, 0);
            _castingBind.PartnerName.text = _partnerRecord.GetName();
            SetEffectDesc();
        }

        private void SetEffectDesc()
        {
            // Looks up the status row for this partner at its current level. Each of the two
            // fishing effects is appended only when its type is above 0, using a localized format
            // string filled with its percent. With neither effect, the text is empty.
            var level = GameIoc.PartnerViewModel.GetPartnerLevel(_partnerRecord.Index);
            var status = tb_PartnerStatus.Manager.GetItem(_partnerRecord.Index, level);

            var stringBuilder = new StringBuilder();
            if (status.PartnerFishingEffect1Type > 0)
            {
                stringBuilder.AppendFormat(BF_Localization.Instance.GetPartnerFishingEffectName(status.PartnerFishingEffect1Type), status.PartnerFishingEffect1Per);
            }
            if (status.PartnerFishingEffect2Type > 0)
            {
                stringBuilder.AppendFormat(BF_Localization.Instance.GetPartnerFishingEffectName(status.PartnerFishingEffect2Type), status.PartnerFishingEffect2Per);
            }

            _castingBind.PartnerBuffDesc.text = stringBuilder.ToString();
        }

        /// <summary>
        /// Clears the ticker registered on an earlier Fighting entry before anything else. Without
        /// this, a second ticker would stack on re-entry, and an old ticker would keep calling
        /// CountdownRemainingTime after leaving Fighting.
        /// </summary>
        private void ChangeState(PartnerFishingFightingState state)
        {
            DisposableManager.Dispose(this);

            _castingBind.Parent.SetActive(false);
            _fightingBind.Parent.SetActive(false);
            _resultBind.Parent.SetActive(false);

            // The new state is mirrored into the bite record, so GetState reflects the panel
            // shown.
            if (_fightingDesc != null)
                _fightingDesc.State = state;

            switch (state)
            {
                case PartnerFishingFightingState.Casting:
                    _castingBind.Parent.SetActive(true);
                    break;

                case PartnerFishingFightingState.Fighting:
                {
                    // The first countdown check runs before anything is shown. If time is already
                    // up, it has switched to Result itself, and the break leaves the Fighting
                    // panel hidden.
                    if (CountdownRemainingTime() == false)
                        break;

                    // Shows the ticket icon when at least one instant-completion item is owned,
                    // otherwise the coral cost from the bite. This matches the costType choice in
                    // OnClickImmediateCompletion.
                    var inventoryViewModel = GameIoc.InventoryViewModel;
                    var count = inventoryViewModel.GetItemCount(BF_Define.PARTNER_FISHING_INSTANT_COMPLETION_ITEM_INDEX, (int)BF_Enum.eItemType.Material);
                    if (count > 0)
                    {
                        _fightingBind.Ticket.SetActive(true);
                        _fightingBind.Coral.SetActive(false);
                    }
                    else
                    {
                        _fightingBind.Ticket.SetActive(false);
                        _fightingBind.Coral.SetActive(true);
                        _fightingBind.CoralAmount.text = _fightingDesc.BitingInfo.cost_data.ToString();
                    }

                    _fightingBind.Parent.SetActive(true);

                    // Ticks each second. When time runs out, CountdownRemainingTime calls
                    // ChangeState(Result), which disposes this same ticker.
                    DisposableManager.Add(this, Observable
                        .Interval(TimeSpan.FromSeconds(1))
                        .Subscribe(_ => CountdownRemainingTime()));
                    break;
                }

                case PartnerFishingFightingState.Result:
                    _resultBind.Parent.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Returns false and switches to Result once the bite's end time has passed or the server
        /// marks it timepassing. Otherwise it writes the remaining time as HH:MM:SS from its Hours,
        /// Minutes and Seconds parts, e.g. 1h 5m 9s gives "01:05:09".
        /// </summary>
        private bool CountdownRemainingTime()
        {
            var remainingTime = _fightingDesc.BitingInfo.GetEndTime() - DateTime.Now;
            if (remainingTime.TotalSeconds < 0 || _fightingDesc.BitingInfo.timepassing)
            {
                ChangeState(PartnerFishingFightingState.Result);
                return false;
            }

            _fightingBind.Time.text = $"{remainingTime.Hours:00}:{remainingTime.Minutes:00}:{remainingTime.Seconds:00}";

            return true;
        }

        /// <summary>
        /// Sends stage, partner and hook multiple. On an error, the row stays in Casting. On
        /// success, it takes the bite record the view model holds for the returned bite idx, moves
        /// to Fighting, and tells the parent view to update.
        /// </summary>
        private IEnumerator OnClickCasting()
        {
            BF_Sound.Instance.PlayUiButtonSound();

            var partnerFishingVm = GameIoc.ViewModel.GetInstance<PartnerFishingViewModel>();
            var wait = partnerFishingVm.RequestFishingCasting(_desc.Stage.Index, _partnerRecord.Index, _hookMultiple);
            yield return wait;
            if (wait.IsError()) 
                yield break;
            
            _fightingDesc = partnerFishingVm.GetFightingDesc(wait.GetResponseContext().biting_info.idx);

            ChangeState(PartnerFishingFightingState.Fighting);

            MessageBroker.Default.Publish(new PartnerFishingViewController.CastingMessage());
            MessageBroker.Default.Publish(new PartnerFishingViewController.RefreshMessage());
        }

        /// <summary>
        /// Casts this Casting row with the partner at the given index of the partner array, as
        /// picking that partner and pressing Casting does.
        /// </summary>
        public IEnumerator Casting(int partnerArrayIndex)
        {
            // Keeps the array index and the record consistent, as OnClickPartnerChange does. The
            // returned enumerator does nothing until the caller runs it as a coroutine.
            _selectedPartnerArrayIndex = partnerArrayIndex;
            _partnerRecord = _partnerArray[partnerArrayIndex].Item;
            SetupPartner();
            return OnClickCasting();
        }

        /// <summary>
        /// Picks cost type 1 (ticket) when one is owned, otherwise 0. The owned count is read
        /// before the request, so the same ticket decision drives both the request and the local
        /// removal.
        /// </summary>
        private IEnumerator OnClickImmediateCompletion()
        {
            BF_Sound.Instance.PlayUiButtonSound();

            var inventoryViewModel = GameIoc.InventoryViewModel;
            var instantCompleteAmount = inventoryViewModel.GetItemCount(BF_Define.PARTNER_FISHING_INSTANT_COMPLETION_ITEM_INDEX, (int)BF_Enum.eItemType.Material);
            var costType = instantCompleteAmount > 0 ? 1 : 0;

            var wait = GameIoc.ViewModel.GetInstance<PartnerFishingViewModel>().RequestFishingImmediateComplete(_fightingDesc, costType);
            yield return wait;
            if (wait.IsError()) 
                yield break;

            if (costType == 1)
            {
                // The ticket is removed from the local inventory once the request succeeds.
                inventoryViewModel.RemoveStackItemCount(BF_Define.PARTNER_FISHING_INSTANT_COMPLETION_ITEM_INDEX, 1);
            }

            // Moves straight to Result; the parent is refreshed afterwards.
            ChangeState(PartnerFishingFightingState.Result);

            MessageBroker.Default.Publish(new PartnerFishingViewController.RefreshMessage());
        }

        /// <summary>
        /// Cycles through the partner list with wraparound. For example, with 3 partners, index 2
        /// goes to 0.
        /// </summary>
        private void OnClickPartnerChange()
        {
            BF_Sound.Instance.PlayUiButtonSound();

            _selectedPartnerArrayIndex = (_selectedPartnerArrayIndex + 1) % _partnerArray.Length;
            _partnerRecord = _partnerArray[_selectedPartnerArrayIndex].Item;
            SetupPartner();
        }

        private void OnChangeValueNeedle(bool up)
        {
            BF_Sound.Instance.PlayEffect(BF_Enum.eSound.FX_BT_Tok);
            // Clamps the multiple to 1..HookMaxMultiple and writes the hook amount back to the
            // shared count. For example, with CostHook 3 and a max of 5, pressing up at 5 stays at
            // 5 and the count stays 15.
            _hookMultiple = Mathf.Clamp(up ? _hookMultiple + 1 : _hookMultiple - 1, 1, _desc.HookMaxMultiple);
            GameIoc.ViewModel.GetInstance<PartnerFishingViewModel>()._needleCount.Value = _desc.CostHook * _hookMultiple;
        }

        private IEnumerator OnClickResult()
        {
            BF_Sound.Instance.PlayUiButtonSound();

            // Result can only be collected when a fish tank slot is free. Otherwise a two-button
            // popup offers a shortcut whose callback changes to the FishTank scene, and no request
            // is sent.
            var isExistEmptyFishTank = GameIoc.ViewModel.GetInstance<FishTankViewModel>().CheckExistEmptyFishTank();
            if (isExistEmptyFishTank == false)
            {
                var shortcutMessage = BF_Localization.Instance.GetText("Common_ShortCut", eTextCategory.Common);
                var contextMessage = BF_Localization.Instance.GetText("InGame_Warning_FullFishTank", eTextCategory.InGame);
                BF_PopupManager.OpenOkText(ePopupType.ButtonType2, contextMessage, string.Empty, shortcutMessage, DidCallBack_FullFishTank);
            }
            else
            {
                var viewModel = GameIoc.ViewModel.GetInstance<PartnerFishingViewModel>();
                var wait = viewModel.RequestFishingResult(_fightingDesc);
                yield return wait;
                if (wait.IsError()) 
                    yield break;

                var rewards = wait.GetResponseContext().reward_info;
                // These keys are read by PartnerFishingResultViewController.Show. Passing this row
                // lets the popup report which row finished when it hides.
                var param = FlowNavigationHelper.SpawnParam();
                param["biting"] = _fightingDesc.BitingInfo;
                param["reward"] = rewards;
                param["list_item"] = this;
                FlowNavigationHelper.PushPopup(ePopupUi.Popup_PartnerFishingResult, param);
            }
        }

        private void DidCallBack_FullFishTank()
        {
            FlowNavigationHelper.ChangeScene(eScene.FishTank);
        }
        #endregion
    }
}
