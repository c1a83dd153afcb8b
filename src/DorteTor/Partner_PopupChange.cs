/*
 * Pages through the partner profiles held by the partner view model. For the current profile it
 * shows the info fields and the passive, active and auto skill rows, and it lets the player make
 * that partner active or rename it. Show resets the page to 0 and calls Init, which returns every
 * pooled skill row, fetches the profile array again, picks the profile at _profileIndex and
 * redraws everything. Next, Previous, a successful change and a successful rename all end by
 * calling Init again. Closing publishes an interaction message and pops the popup.
 */
namespace DorteTor
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections;
	using System.Collections.Generic;

	using BaseFrame;
	using static BaseFrame.BF_Enum;

	using DorteTor.Service;
	using DorteTor.Data;

	using PathologicalGames;
	using UniRx;

	public class Partner_PopupChange : PopupViewController
	{
		#region Enum
		/// <summary>
		/// Each value is cast to int and used as the info-type key in the partner info table
		/// lookup; only NicnameChange takes a different text path.
		/// </summary>
		public enum PartnerInfoType
		{
			NicnameChange = 1,
			Age = 2,
			Jop = 3,
			BodySize = 4
		}
		#endregion

		#region Field
		#region PartnerInfo UI
		[Header(@"PARTNER INFO")]
		[SerializeField]	private RawImage _infoImg;
		[SerializeField]	private Text _infoNameText;
		[SerializeField]	private Text _infoLevelText;

		[Space(5)][SerializeField]	private Text _infoNickNameText;
		[SerializeField] private GameObject _unLockNickObj;
		[Space(5)][SerializeField]	private Text _infoAgeText;
		[SerializeField] private GameObject _unLockAgeObj;  
		[Space(5)][SerializeField]	private Text _infoSizeText;
		[SerializeField] private GameObject _unLockSizeObj;
		[Space(5)][SerializeField]	private Text _infoJopText;
		[SerializeField] private GameObject _unLockJopObj;
		#endregion

		#region SkillInfo UI
		[Header(@"SKILL INFO")]
		[SerializeField]	private AtlasImage _activeImg;
		[SerializeField]	private Text _activeName;
		[SerializeField]	private Text _activeLevel;

		[Space(5)][SerializeField]	private AtlasImage _autoImg;
		[SerializeField]	private Text _autoName;
		[SerializeField]	private Text _autoLevel;
		[SerializeField] private GameObject _autoLockObj;
		[SerializeField] private GameObject _autoLvObj;
		[SerializeField] private GameObject _autoCondLvObj;

		[Space(5)]	[SerializeField] private SpawnPool _skillPool;
		[SerializeField] private GameObject _passivePrefeb;
		[SerializeField] private GameObject _activeOrAutoPrefeb;
		[SerializeField]	private RectTransform _passiveScrollContent;
		[SerializeField]	private RectTransform _activeScrollContent;
		[SerializeField]	private RectTransform _autoScrollContent;

		[Space(5)][SerializeField] private GameObject _newMark;
		#endregion

		#region Button UI
		[Header(@"BUTTON")]
		[SerializeField]	private Button _nextBtn;
		[SerializeField]	private Button _previousBtn;
		[SerializeField]	private Button _selectBtn;
		[SerializeField]	private Button _closeBtn;
		[SerializeField]	private Button _blindBtn;
		[SerializeField]	private Button _nickNameBtn;
		#endregion

		/// <summary>
		/// Replaced on every Init and indexed by _profileIndex.
		/// </summary>
		private PartnerProfileDesc[] _partnerProfiles = null;

		private PartnerProfileDesc _selectedProfile = null;
		/// <summary>
		/// Loaded by SetPartnerInfo and read by the three skill methods, so it must be set before
		/// they run.
		/// </summary>
		private PartnerSkillDesc _skillDesc  = null;

		private PartnerViewModel _partnerVm = null;

		/// <summary>
		/// ButtonNext only increments, so staying below the array length depends on SetPartnerInfo
		/// disabling _nextBtn on the last profile.
		/// </summary>
		int _profileIndex = 0;
		#endregion

		#region Unity Message Function
		void Awake()
		{
			_nextBtn.onClick.AddListener(() =>	ButtonNext());
			_previousBtn.onClick.AddListener(() =>	ButtonPrevious());
			_selectBtn.onClick.AddListener(() =>	ButtonSelectPartner());
			_closeBtn.onClick.AddListener(() =>	ButtonClose());
			_blindBtn.onClick.AddListener(() => ButtonBlind());
			_nickNameBtn.onClick.AddListener(() => ButtonNickName());
		}
		#endregion

		#region View Function
		#region BaseFrame - PopupViewController Override Function
		/// <summary>
		/// The index is reset after the base call so every opening starts on the first profile.
		/// </summary>
		public override void Show(Parameters parameters)
		{
			base.Show(parameters);

			_profileIndex = 0;
			Init();
		}
		#endregion

		/// <summary>
		/// Rows are despawned first so rows from the previously shown profile go back to the pool
		/// before new ones are spawned. SetPartnerInfo must come before the skill methods because
		/// it sets _skillDesc.
		/// </summary>
		void Init()
		{
			AllDespawn();

			_partnerVm = GameIoc.ViewModel.GetInstance<PartnerViewModel>();
			_partnerProfiles = _partnerVm.GetPartnerProfile();
			_selectedProfile = _partnerProfiles[_profileIndex];

			SetPartnerInfo();
			SetPassiveSkillInfo();
			SetActiveSkillList();
			SetAutoSkillList();
		}

		/// <summary>
		/// Returns the display text and an unlocked flag. A field unlocks when the table row's
		/// PartnerLvCond is at most the partner level; with PartnerLvCond 5, level 3 gives ("",
		/// false) and level 5 gives (text, true). The nickname field shows the profile's nickname,
		/// and the other fields show the localized text keyed by the table row's Index.
		/// </summary>
		UniRx.Tuple<string, bool> GetTextPartnerInfo(int level, PartnerInfoType infoType)
		{
			var partnerInfoData = tb_PartnerInfo.Manager.GetPartnerInfoTypeData(_selectedProfile.PartnerIndex, (int)infoType);

			if (infoType == PartnerInfoType.NicnameChange)
			{
				var openCheck = partnerInfoData.PartnerLvCond <= level ? true : false;
				var nickName = openCheck ? _selectedProfile.PartnerNickName : string.Empty;

				return new UniRx.Tuple<string, bool>(nickName, openCheck);
			}

			var resultText = partnerInfoData.PartnerLvCond <= level ? true : false;
			var contentText = resultText ? BF_Localization.Instance.GetText(string.Format("Partner_Info_Contents_{0}", partnerInfoData.Index), eTextCategory.Partner) : string.Empty;
			
			return new UniRx.Tuple<string, bool>(contentText, resultText);
		}

		void SetPartnerInfo()
		{
			_skillDesc = _selectedProfile.Skill;

			_infoImg.texture = ResourceHelper.GetPartnerTexture(ePartnerTexture.PartnerSmall, _selectedProfile.PartnerIndex, 0);
			_infoNameText.text = BF_Localization.Instance.GetText(string.Format("PartnerName_{0}", _selectedProfile.PartnerIndex), eTextCategory.Partner);
			_infoLevelText.text = "Lv " + _selectedProfile.PartnerLevel.ToString();

			var nickName = GetTextPartnerInfo(_selectedProfile.PartnerLevel, PartnerInfoType.NicnameChange);
			_infoNickNameText.text = nickName.Item1;
			// Item2 drives both the lock overlay, shown while locked, and the rename button below.
			_unLockNickObj.SetActive(!nickName.Item2);
			// The name popup names the active partner, so only its profile opens it.
			_nickNameBtn.interactable = nickName.Item2 && _selectedProfile.Selected;

			var age = GetTextPartnerInfo(_selectedProfile.PartnerLevel, PartnerInfoType.Age);
			_infoAgeText.text = age.Item1;
			_unLockAgeObj.SetActive(!age.Item2);

			var jop = GetTextPartnerInfo(_selectedProfile.PartnerLevel, PartnerInfoType.Jop);
			_infoJopText.text = jop.Item1;
			_unLockJopObj.SetActive(!jop.Item2);

			var size = GetTextPartnerInfo(_selectedProfile.PartnerLevel, PartnerInfoType.BodySize);
			_infoSizeText.text = size.Item1;
			_unLockSizeObj.SetActive(!size.Item2);

			var profileCount = _partnerProfiles.Length;

			// With 3 profiles and index 2, 3 == 2 + 1, so Next is disabled on the last profile.
			_nextBtn.interactable = !(profileCount == _profileIndex + 1);

			// The new mark describes the following profile, so it is read only when one exists;
			// this keeps _profileIndex + 1 inside the array.
			if (!_nextBtn.interactable)
			{
				_newMark.SetActive(false);
			}
			else
			{
				_newMark.SetActive(_partnerVm.CheckNextNewPartner(_partnerProfiles[_profileIndex + 1].PartnerIndex));
			}

			_previousBtn.interactable = !(_profileIndex == 0);
			// The partner that is already active cannot be selected again.
			_selectBtn.interactable = !_selectedProfile.Selected;
		}

		void SetPassiveSkillInfo()
		{
			PassiveSkillDeSpawnPool();
			
			// One row is spawned per passive entry and given its position i and the partner level.
			for (int i = 0; i < _skillDesc.Passive.Length; i++)
			{
				var newObj = _skillPool.Spawn(_passivePrefeb, _passiveScrollContent);
				// Spawned instances are activated and their local z is set to 0 so they lie flat
				// in the scroll content.
				newObj.gameObject.SetActive(true);
				newObj.SetLocalPositionZ(0);

				var item = newObj.GetComponent<PartnerSkillPassiveItemViewController>();
				item.SetInfo(_skillDesc.Passive[i], i, _selectedProfile.PartnerLevel, false);
			}
		}


		/// <summary>
		/// The header shows the active skill's item and level, and one row per buff follows, each
		/// taking the whole skill description and its buff index.
		/// </summary>
		void SetActiveSkillList()
		{
			ActiveSkillDeSpawnPool();

			_activeImg.spriteName = ResourceHelper.GetPartnerActiveSkillName(_skillDesc.Active.Item.SkillId);
			_activeName.text = BF_Localization.Instance.GetText(string.Format("PartnerSkillName_{0}", _skillDesc.Active.Item.SkillId), eTextCategory.Partner);
			_activeLevel.text = "Lv " + _skillDesc.Active.Level;

			for (int i = 0; i < _skillDesc.Active.Buffs.Length; i++)
			{
				var newObj = _skillPool.Spawn(_activeOrAutoPrefeb, _activeScrollContent);
				newObj.gameObject.SetActive(true);
				newObj.SetLocalPositionZ(0);

				var item = newObj.GetComponent<PartnerSkillItemViewController>();
				item.SetInfo(ePartnerSkillType.ActiveSkill, _skillDesc, i, false);
			}
		}

		void SetAutoSkillList()
		{
			AutoDeSpawnPool();

			_autoImg.spriteName = ResourceHelper.GetPartnerAutoSkillName(_skillDesc.Auto.SkillId);
			_autoName.text = BF_Localization.Instance.GetText(string.Format("PartnerSkillName_{0}", _skillDesc.Auto.SkillId), eTextCategory.Partner);

			// Level 0 shows the partner level required for the auto skill, Auto.Item.PartnerLevel,
			// in place of a current level.
			if (_skillDesc.Auto.Level == 0)
			{
				_autoLvObj.SetActive(false);
				_autoCondLvObj.SetActive(true);
				_autoCondLvObj.GetComponentInChildren<Text>().text = "Lv " + _skillDesc.Auto.Item.PartnerLevel;
			}
			else
			{
				_autoCondLvObj.SetActive(false);
				_autoLvObj.SetActive(true);
				_autoLvObj.GetComponentInChildren<Text>().text = "Lv " + _skillDesc.Auto.Level;
			}

			// The lock overlay follows Unlocked alone, independent of the level branch above.
			_autoLockObj.SetActive(!_skillDesc.Auto.Unlocked);

			for (int i = 0; i < _skillDesc.Auto.Buffs.Length; i++)
			{
				var newObj = _skillPool.Spawn(_activeOrAutoPrefeb, _autoScrollContent);
				newObj.gameObject.SetActive(true);
				newObj.SetLocalPositionZ(0);

				var item = newObj.GetComponent<PartnerSkillItemViewController>();
				item.SetInfo(ePartnerSkillType.AutoSkill, _skillDesc, i, false);
			}
		}

		void AllDespawn()
		{
			PassiveSkillDeSpawnPool();
			ActiveSkillDeSpawnPool();
			AutoDeSpawnPool();
		}

		/// <summary>
		/// Children are copied into a list first because Despawn reparents each one to the pool's
		/// transform, which would shift the child indices during a direct loop.
		/// </summary>
		void PassiveSkillDeSpawnPool()
		{
			var t_childs = new List<Transform>(_passiveScrollContent.childCount);
			for (int i = 0; i < _passiveScrollContent.childCount; i++)
			{
				t_childs.Add(_passiveScrollContent.GetChild(i));
			}
			foreach (Transform t_child in t_childs)
			{
				_skillPool.Despawn(t_child, _skillPool.transform);
			}
		}

		void ActiveSkillDeSpawnPool()
		{
			var t_childs = new List<Transform>(_activeScrollContent.childCount);
			for (int i = 0; i < _activeScrollContent.childCount; i++)
			{
				t_childs.Add(_activeScrollContent.GetChild(i));
			}
			foreach (Transform t_child in t_childs)
			{
				_skillPool.Despawn(t_child, _skillPool.transform);
			}
		}

		void AutoDeSpawnPool()
		{
			var t_childs = new List<Transform>(_autoScrollContent.childCount);
			for (int i = 0; i < _autoScrollContent.childCount; i++)
			{
				t_childs.Add(_autoScrollContent.GetChild(i));
			}
			foreach (Transform t_child in t_childs)
			{
				_skillPool.Despawn(t_child, _skillPool.transform);
			}
		}
		#endregion

		#region Event Function
		/// <summary>
		/// The interaction flags are published before the pop so the main screen can restore its
		/// controls, and the index is reset for the next opening.
		/// </summary>
		public void ButtonClose()
		{
            MessageBroker.Default.Publish(new ActivePartnerMainInteraction()
            {
                isPartnerClick = true,
                isMainmenu = true,
                isPartnerbowl = true,
                isPartnerOtion = false,
                isPullView = true,
                isInfo = true
            });

            _profileIndex = 0;
			FlowNavigationHelper.Pop(this);
		}

		/// <summary>
		/// Clicking the backdrop behaves exactly like the close button.
		/// </summary>
		public void ButtonBlind()
		{
			ButtonClose();
		}

		/// <summary>
		/// The new icon is cleared for the profile being left before moving forward.
		/// </summary>
		public void ButtonNext()
		{
			var profileCount = _partnerProfiles.Length;
			BF_Sound.Instance.PlayUiButtonSound();

			if (profileCount > 1)
			{
				// 파트너 New 아이콘 끄기
				_partnerVm.SetPartnerDisableNewIcon(_partnerProfiles[_profileIndex].PartnerIndex);

				_profileIndex++;
				Init();
			}
		}

		public void ButtonPrevious()
		{
			BF_Sound.Instance.PlayUiButtonSound();

			if (_profileIndex > 0)
			{
				_profileIndex--;
				Init();
			}
		}

		/// <summary>
		/// The change request runs as a coroutine because it waits for a server response.
		/// </summary>
		public void ButtonSelectPartner()
		{
			// 소리..
			BF_Sound.Instance.PlayUiButtonSound();
			StartCoroutine(RecieveResultChangePartner());
		}

		/// <summary>
		/// Reached only when the nickname is unlocked and the shown profile is the active partner,
		/// as set in SetPartnerInfo.
		/// </summary>
		public void ButtonNickName()
		{
			BF_Sound.Instance.PlayUiButtonSound();
			var popup = FlowNavigationHelper.PushPopup<Popup_InputPartnerName>(ePopupUi.Popup_InputPartnerName);
			// The profile and the room's header are drawn again with the name the server keeps.
			popup.Open(nickName => _partnerVm.RequestPartnerNickname(nickName).OnSuccessContinueWith(() =>
			{
				MessageBroker.Default.Publish(new Partner3DObjectViewController.ChangePartnerMessage());
				Init();
			}));
		}

		public override void OnBackKey()
		{
			ButtonClose();
		}
		#endregion

		#region Coroutine Function
		/// <summary>
		/// Nothing changes if the request fails. On success the select button is disabled, the 3D
		/// partner is told to refresh, and the BGM switches to "BGM_Theme_" plus the index of the
		/// partner the view model now reports as selected (index 3 gives "BGM_Theme_3"). The popup
		/// then returns to the first profile and redraws.
		/// </summary>
		IEnumerator RecieveResultChangePartner()
		{
			WaitForResponse waitFor = _partnerVm.RequestPartnerChange(_selectedProfile.PartnerIndex);
			yield return waitFor;

			if (waitFor.IsSuccess())
			{
				_selectBtn.interactable = false;

				MessageBroker.Default.Publish(new Partner3DObjectViewController.ChangePartnerMessage());

                // 메인 화면 BGM 재생 변경 작업
                BF_Sound.Instance.JustStopNowBgm();
                BF_Sound.Instance.PlayBgm("BGM_Theme_" + GameIoc.PartnerViewModel.GetSelectedPartner().PartnerIndex);

                _profileIndex = 0;
				Init();
			}
		}
		#endregion
	}
}
