/*
 * Shows the cheer list popup. On Show it starts the partner's look_start animation, spawns one
 * icon per cheer, remembers the selected cheer id and shows the new mark when a cheer can be
 * upgraded. A tap on an icon reaches SetCheerBuff. Tapping the cheer that is already active only
 * replays its animation and voice. Tapping a different cheer sends a change request, and on
 * success plays the cheer, runs the icon's callback, rebuilds the icons and publishes
 * ChangePartnerBuff. The info button swaps this popup for the detail popup, and closing returns
 * the partner to idle and re-enables the main interactions.
 */
using System.Collections;
using System.Collections.Generic;

using UniRx;
using UnityEngine;
using UnityEngine.UI;

using DorteTor.Service;
using BaseFrame;
using DorteTor.Data;
using PathologicalGames;

namespace DorteTor
{
	public class PartnerCheerViewController : PopupViewController
	{
		[SerializeField]
		private	Button _closeBtn;

		[SerializeField]
		private	Button _InfoBtn;

		[SerializeField]
		private RectTransform _cheerContent;

		[SerializeField]
		private SpawnPool _cheerPool;

		[SerializeField]
		private GameObject _cheerItem;

		[SerializeField]
		private GameObject _newMark;

		PartnerViewModel _partnerVm;
		PartnerCheerDesc[] _cheerDescArray;
		/// <summary>
		/// Callback from the icon that started the change in progress. Only the latest request's
		/// callback is kept.
		/// </summary>
		System.Action _previousSelectObjCallback;

		/// <summary>
		/// Set from the data's Selected flag when icons are built, and set to the requested id
		/// before the server answers.
		/// </summary>
		int _currentCheerId;

		private void Awake()
		{
			_closeBtn.onClick.AddListener(ButtonClose);
			_InfoBtn.onClick.AddListener(ButtonPopupCheerInfo);
		}

		public override void Show(Parameters parameters)
		{
			base.Show(parameters);
			Init();
		}

		void Init()
		{
			MessageBroker.Default.Publish(new Partner3DObjectViewController.ChangeAnimationMessage() {AniValue = BF_Enum.eNpcAniValue.look_start});

			_partnerVm = GameIoc.ViewModel.GetInstance<PartnerViewModel>();

			SetCheerIconList();
		}

		void SetCheerIconList()
		{
			CheerItemDeSpawnPool();

			_cheerDescArray = _partnerVm.GetPartnerCheerData();

			foreach(var cheerData in _cheerDescArray)
			{
				var newCheer = _cheerPool.Spawn(_cheerItem, _cheerContent);

				newCheer.gameObject.SetActive(true);
				newCheer.SetLocalPositionZ(0f);

				var cheerVc = newCheer.GetComponent<PartnerCheerItemViewController>();
				cheerVc.SetInfo(cheerData.CheerId, cheerData.CheerLv, cheerData.Selected, cheerData.Unlocked);

				if(cheerData.Selected)
				{
					_currentCheerId = cheerData.CheerId;
				}
			}

			// NewMark Start
			_newMark.SetActive(_partnerVm.IsItCheerUpgradeable());
			// NewMark End
		}

		/// <summary>
		/// A server request is sent only when the tapped cheer differs from the current one. The
		/// same cheer only replays its feedback.
		/// </summary>
		public void SetCheerBuff(int currentCheerId, System.Action selectAciveCallback)
		{
			// 현재 내가 선택했던 버프 아이콘이랑 다를때 서버 통신
			if (_currentCheerId == currentCheerId)
			{
				PlayAnimationAndSound(_currentCheerId);
				return;
			}

			_previousSelectObjCallback = null;
			_previousSelectObjCallback = selectAciveCallback;

			_currentCheerId = currentCheerId;

			StartCoroutine(RecieveResultCheerBuff());
		}

		/// <summary>
		/// On failure no feedback is played, the callback stays stored and the icons are not
		/// rebuilt.
		/// </summary>
		IEnumerator RecieveResultCheerBuff()
		{
			WaitForResponse waitFor = null;

			waitFor = _partnerVm.RequestChangeCheer(_currentCheerId);
			yield return waitFor;

			if(waitFor.IsSuccess())
			{
				PlayAnimationAndSound(_currentCheerId);
				// Cleared after the call so the callback runs once.
				_previousSelectObjCallback.CallSafe();
				_previousSelectObjCallback = null;

				SetCheerIconList();

				// Lets the buff list screen refresh after the active cheer changes.
				MessageBroker.Default.Publish(new AllBuffListViewController.ChangePartnerBuff());
			}
			else
			{
				foreach(var cheerData in _cheerDescArray)
				{
					if(cheerData.Selected)
					{
						_currentCheerId = cheerData.CheerId;
					}
				}
			}
		}

		/// <summary>
		/// Parses the table's CheerAnimation text into the animation enum. If the parse or the
		/// lookup throws, the catch keeps cheer_fighting. Only the four cheer animations below have
		/// a voice clip, so any other value plays animation only.
		/// </summary>
		void PlayAnimationAndSound(int cheerId)
		{
			var cheer = tb_PartnerCheer.Manager.GetItem(cheerId);

			var aniEnum = BF_Enum.eNpcAniValue.cheer_fighting;
			try
			{
				aniEnum = (BF_Enum.eNpcAniValue)System.Enum.Parse(typeof(BF_Enum.eNpcAniValue), cheer.CheerAnimation);
			}
			catch(System.Exception)
			{
			}

			// 3d animation

			MessageBroker.Default.Publish(new Partner3DObjectViewController.ChangeAnimationMessage() {AniValue = aniEnum});

			// sound
			switch(aniEnum)
			{
				case BF_Enum.eNpcAniValue.cheer_fighting: 
				string _fightingParts = "VC_Fighting_{0}";
				PlayPartnerPartsChangeSound(_fightingParts);
				break;

				case BF_Enum.eNpcAniValue.cheer_handheart: 
				string _handheartParts = "VC_Handheart_{0}";
				PlayPartnerPartsChangeSound(_handheartParts);
				break;

				case BF_Enum.eNpcAniValue.cheer_heartgun: 
				string _heartgun = "VC_Heartgun_{0}";
				PlayPartnerPartsChangeSound(_heartgun);
				break;

				case BF_Enum.eNpcAniValue.cheer_dance: 
				string _dance = "VC_Dance_{0}";
				PlayPartnerPartsChangeSound(_dance);
				break;
			}
		}

		/// <summary>
		/// Formats the clip name with the selected partner's index, for example "VC_Dance_{0}" with
		/// index 2 gives "VC_Dance_2", then parses it as an eSound name. This parse is not caught,
		/// so a missing member throws.
		/// </summary>
		private void PlayPartnerPartsChangeSound(string partsName)
		{
			var selectedPartner = GameIoc.PartnerViewModel.GetSelectedPartner();

			int selectPartnerIndex = selectedPartner.PartnerIndex;

			var soundTemp = string.Format(partsName, selectPartnerIndex);

			var sound = (BF_Enum.eSound)System.Enum.Parse(typeof(BF_Enum.eSound), soundTemp);
			BF_Sound.Instance.PlayEffect(sound);
		}

		void CheerItemDeSpawnPool()
		{
			// Children are copied before despawning because Despawn reparents them and changes the
			// indices.
			var childObjct = new List<Transform>(_cheerContent.childCount);

			for(int index = 0; index < _cheerContent.childCount; index++)
			{
				childObjct.Add(_cheerContent.GetChild(index));
			}

			foreach (var child in childObjct)
			{
				_cheerPool.Despawn(child, _cheerPool.transform);
			}
		}

		/// <summary>
		/// Pops this popup and pushes the detail popup. The detail popup's close pushes this one
		/// back.
		/// </summary>
		public void ButtonPopupCheerInfo()
		{
			FlowNavigationHelper.Pop(this);
			FlowNavigationHelper.PushPopup<PartnerCheerInfoViewController>(ePopupUi.Popup_PartnerCheerInfo);
		}

		public void ButtonClose()
		{
			// Returns the partner to its idle loop and publishes which main-screen interactions to
			// re-enable before popping.
			MessageBroker.Default.Publish(new Partner3DObjectViewController.ChangeAnimationMessage() {AniValue = BF_Enum.eNpcAniValue.stand_basic_loop});
			MessageBroker.Default.Publish(new ActivePartnerMainInteraction() { isPartnerClick = true, isMainmenu = true, isPartnerbowl = true, isPartnerOtion = false, isPullView = true, isInfo = true });
			FlowNavigationHelper.Pop(this);
		}

		public override void OnBackKey()
		{
			ButtonClose();
		}
	}
}
