/*
 * Shows the detail popup for partner cheers, where the player picks a cheer from a list, sees its
 * level, description, current and next abilities, required materials and cost, and unlocks or
 * levels it up. On Show, Init resets the selection and SetCheerInfoItems spawns one pooled list
 * item per PartnerCheerDesc, then fills the detail panel through SelectRefreshCheerInfo and
 * SetCheerInfo. _cheerDescArray and _selectIndex are shared by all the detail methods, so the list
 * must be built before any detail is drawn. The level-up button sends an enhance request in a
 * coroutine and, on success, rebuilds the list while keeping the same selection. The file also
 * holds PartnerCheerItemViewController, the icon used by the cheer list popup, which sends taps to
 * PartnerCheerViewController.SetCheerBuff.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

using BaseFrame;
using DG.Tweening;

using DorteTor.Service;
using DorteTor.Data;
using PathologicalGames;

namespace DorteTor
{
	public class PartnerCheerInfoViewController : ViewController
	{
		[SerializeField]
		private Button _closeBtn;

		[SerializeField]
		private Button _levelpUpBtn;

		[SerializeField]
		private GameObject _bgUp;

		[SerializeField]
		private GameObject _bgDown;

		[SerializeField]
		private Text _levelpUpText;

		[SerializeField]
		private SpawnPool _cheerPool;

		[SerializeField]
		private GameObject _cheerItem;

		[SerializeField]
		private RectTransform _cheerContent;

		[SerializeField]
		private GameObject _materialItem;

		[SerializeField]
		private RectTransform _materialContent;

		[SerializeField]
		private GameObject _priceObj;

		[SerializeField]
		private Text _priceText;

		[SerializeField]
		private AtlasImage _priceImg;

		[SerializeField]
		private GameObject _unLockObj;

		[SerializeField]
		private AtlasImage _cheerImg;

		[SerializeField]
		private Text _cheerNameText;

		[SerializeField]
		private Text _cheerLevelText;

		[SerializeField]
		private Text _cheerInfoText;

		[SerializeField]
		private Text _currentAblilityText;

		[SerializeField]
		private Text _currentLevelText;

		[SerializeField]
		private Text _nextAblilityText;

		[SerializeField]
		private Text _nextLevelText;

		[SerializeField]
		private GameObject _maxLevelObj;

		[SerializeField]
		private GameObject _maxUnlockObj;

		[SerializeField]
		private Button _blindBtn;


		/// <summary>
		/// Set on every Show from the IoC container, and used for both the cheer data and the
		/// enhance request.
		/// </summary>
		PartnerViewModel _partnerVm;
		/// <summary>
		/// Rebuilt from the view model on every list refresh, so it holds the state after the
		/// latest successful enhance.
		/// </summary>
		PartnerCheerDesc[] _cheerDescArray;
		/// <summary>
		/// Index into _cheerDescArray, which also matches the child index under _cheerContent.
		/// </summary>
		int _selectIndex;
		/// <summary>
		/// The list item that is highlighted now, so the next selection can turn its highlight off.
		/// </summary>
		PartnerCheerInfoItemViewController _preSelectVc;
		BF_Enum.ePartnerSkillType _skillType;


		/// <summary>
		/// Listeners are added once per instance here rather than in Show, so reopening the popup
		/// does not add duplicate handlers.
		/// </summary>
		private void Awake()
		{
			_levelpUpBtn.onClick.AddListener(ButtonTryLevelup);
			_blindBtn.onClick.AddListener(ButtonBlind);
		}

		public override void Show(Parameters parameters)
		{
			base.Show(parameters);
			Init();
		}

		/// <summary>
		/// Clears the selection state so the first-open pass takes the selection from the data's
		/// Selected flag.
		/// </summary>
		void Init()
		{
			_partnerVm = GameIoc.ViewModel.GetInstance<PartnerViewModel>();
			_selectIndex = 0;
			_preSelectVc = null;
			SetCheerInfoItems();
		}

		/// <summary>
		/// When isFistOpen is true, the highlighted item is the cheer flagged Selected in the data,
		/// and _selectIndex stays 0 if none is flagged. When it is false, the current _selectIndex
		/// is kept, as after an enhance.
		/// </summary>
		void SetCheerInfoItems(bool isFistOpen = true)
		{
			// Old items are despawned first so that child order under _cheerContent matches array
			// order again.
			CheerOjectDeSpawnPool();

			_preSelectVc = null;

			_cheerDescArray = _partnerVm.GetPartnerCheerData();

			for(int index = 0; index < _cheerDescArray.Length; index++)
			{
				var newCheer = _cheerPool.Spawn(_cheerItem, _cheerContent);
				
				newCheer.SetLocalPositionZ(0f);
				newCheer.gameObject.SetActive(true);

				var newCheerInfoVc = newCheer.GetComponent<PartnerCheerInfoItemViewController>();
				newCheerInfoVc.SetInfo(_cheerDescArray[index], index);

				if(isFistOpen)
				{
					if(_cheerDescArray[index].Selected)
					{
						_selectIndex = index;
						newCheerInfoVc.SetSelectObj(true);
					}
				}
				else if(index == _selectIndex)
				{					
					newCheerInfoVc.SetSelectObj(true);
				}

				// Assigned rather than added, so a reused pooled item replaces its previous
				// handler.
				newCheerInfoVc.onClick = SelectRefreshCheerInfo;
			}

			// Needs at least one cheer, because the child is looked up by index. It relies on the
			// despawn above having moved the old children out of _cheerContent.
			var selectVc = _cheerContent.GetChild(_selectIndex).GetComponent<PartnerCheerInfoItemViewController>();
			selectVc.SetSelectObj(true);
			// Records this item as _preSelectVc and draws the detail panel. The highlight itself
			// is turned on just above.
			SelectRefreshCheerInfo(_selectIndex, selectVc);
		}

		/// <summary>
		/// Fills the detail panel for _selectIndex. CheerLv 0 means locked. viewItem is the next
		/// level's table row, or the current row when NextItem is null (max level), and its cost is
		/// what the button checks. For example, a locked cheer has CheerLv 0, and its NextItem is
		/// the level 1 row whose cost and abilities are shown.
		/// </summary>
		void SetCheerInfo()
		{			
			_cheerImg.spriteName = ResourceHelper.GetPartnerBuffName(_cheerDescArray[_selectIndex].CheerId);

			// level
			if(_cheerDescArray[_selectIndex].CheerLv == 0)
			{
				_cheerLevelText.text = BF_Localization.Instance.GetText("Partner_Skill_Lv_Locked", eTextCategory.Partner);
			}
			else
			{
				_cheerLevelText.text = "Lv " + _cheerDescArray[_selectIndex].CheerLv.ToString();
			}

			// name
			_cheerNameText.text = BF_Localization.Instance.GetText(string.Format("PartnerCheerName_{0}", _cheerDescArray[_selectIndex].CheerId), eTextCategory.Partner);

			// description
			_cheerInfoText.text = BF_Localization.Instance.GetText(string.Format("PartnerCheerdesc_{0}", _cheerDescArray[_selectIndex].CheerId), eTextCategory.Partner);

			// When locked, NextItem is dereferenced below, so a locked cheer must have a next
			// level row.
			bool isUnlock = _cheerDescArray[_selectIndex].Unlocked;
			bool isFinalLv = _cheerDescArray[_selectIndex].NextItem == null;

			// The lock overlay is shown only while the cheer is locked.
			_maxUnlockObj.SetActive(!isUnlock);

			var viewItem = isFinalLv ? _cheerDescArray[_selectIndex].Item : _cheerDescArray[_selectIndex].NextItem;

			// Unlocked
			if(isUnlock)
			{
				// stats
				SetCheerStatusInfo();
				_levelpUpText.text = BF_Localization.Instance.GetText("PartnerCheer_Reinforce", eTextCategory.Partner);
			}
			else
			{
				_priceObj.SetActive(false);

				// current = none, next
				_currentAblilityText.text = string.Empty;
				_currentLevelText.text = BF_Localization.Instance.GetText("Partner_Skill_Lv_Locked", eTextCategory.Partner);
				_nextAblilityText.text = CheerAbilitiesToString(_cheerDescArray[_selectIndex].NextItem);
				_nextLevelText.text = "Lv " + _cheerDescArray[_selectIndex].NextItem.CheerLv;

				// Unlocked
				_levelpUpText.text = BF_Localization.Instance.GetText("PartnerSkill_Unlock", eTextCategory.Partner);
				string partnerName = BF_Localization.Instance.GetText(string.Format("PartnerName_{0}", _cheerDescArray[_selectIndex].PartnerIndex), eTextCategory.Partner);
			}

			// At the final level there is nothing to buy, so the button is hidden and the material
			// list is cleared instead of rebuilt.
			_levelpUpBtn.gameObject.SetActive(!isFinalLv);

			bool isSameHoldMaterials = !isFinalLv ? SetMaterialList() : false;
			_maxLevelObj.SetActive(isFinalLv);

			if(isFinalLv)
			{
				MaterialDeSpawnPool();
			}

		
			// Checks the held amount of the cost currency against viewItem's cost. Below max
			// level, viewItem is the next level's row.
			bool isCost = !isFinalLv ? GameIoc.PlayerViewModel.CompareConsumeItemCount(viewItem.CheerCostType, viewItem.CheerCostCount) : false;
			
			// The button works only when both the currency and every material requirement are met.
			// The up and down backgrounds then show the same state.
			bool isPossibleReinforcement = isCost && !isFinalLv && isSameHoldMaterials;
			_levelpUpBtn.interactable = isPossibleReinforcement;

			// background active
			if(isPossibleReinforcement)
			{
				_bgUp.SetActive(true);
				_bgDown.SetActive(false);
			}
			else
			{
				_bgUp.SetActive(false);
				_bgDown.SetActive(true);
			}

			// cost
			_priceObj.SetActive(!isFinalLv);
			if(!isFinalLv)
			{
				_priceText.text = BF_Util.GetThousandCommaText(viewItem.CheerCostCount);
				_priceImg.spriteName = ResourceHelper.ItemSpriteName(viewItem.CheerCostType);
			}
		}

		void SetCheerStatusInfo()
		{
			_currentAblilityText.text = CheerAbilitiesToString(_cheerDescArray[_selectIndex].Item);
			_currentLevelText.text = "Lv " + _cheerDescArray[_selectIndex].CheerLv;

			if(_cheerDescArray[_selectIndex].NextItem != null)
			{
				_nextAblilityText.text = CheerAbilitiesToString(_cheerDescArray[_selectIndex].NextItem);
				_nextLevelText.text = "Lv " + _cheerDescArray[_selectIndex].NextItem.CheerLv;
			}
			else
			{
				_nextAblilityText.text = BF_Localization.Instance.GetText("PartnerSkill_Reinforce_Max", eTextCategory.Partner);
				_nextLevelText.text = string.Empty;
			}
		}

		/// <summary>
		/// Builds one line per positive ability, where the array index is the ability type and
		/// index 0 is never printed. last is the index of the final positive value, so no newline
		/// is added after it. For example, Ability [0, 5, 0, 2] gives last = 3 and the text "name1
		/// +5\nname3 +2". If no value is positive, the result is empty.
		/// </summary>
		string CheerAbilitiesToString(tb_PartnerCheerEx cheerTbl)
		{
			StringBuilder builder = new StringBuilder();
			
			var last = cheerTbl.Ability
				.Select((v,i)=>new{Index=i,Value=v})
				.Where(x=>x.Value > 0)
				.Select(x=>x.Index)
				.LastOrDefault();

			for(int idx = 1; idx < cheerTbl.Ability.Length; ++idx)
			{
				float val = cheerTbl.Ability[idx];

				if(val > 0)
				{
					var abilityType = (BF_Enum.eAbilityType)idx;

					string abilityTypeName = BF_DataManager.Instance.itemData.GetAbilityTypeName(idx);
					string diplayVal = BF_DataManager.Instance.itemData.GetDisplayAbility(abilityType, val);

					if(last == idx)
					{
						builder.Append(abilityTypeName + " +" + diplayVal);
					}
					else
					{
						builder.Append(abilityTypeName + " +" + diplayVal + "\n");
					}
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// Respawns one material row per requirement, showing the held and needed counts, and
		/// returns whether every requirement is met. An empty material list returns true. Material
		/// rows share _cheerPool with the cheer items.
		/// </summary>
		bool SetMaterialList()
		{
			MaterialDeSpawnPool();

			var materialInfos = _cheerDescArray[_selectIndex].Materials;
			
			foreach(var materialInfo in materialInfos)
			{
				var newMaterial = _cheerPool.Spawn(_materialItem, _materialContent);
				
				newMaterial.gameObject.SetActive(true);
				newMaterial.SetLocalPositionZ(0f);

				var newMaterialItemVc = newMaterial.GetComponent<PartnerSkillInfoMaterialItemViewController>();

				// A material counts as a partner item when it carries a PartnerItem entry.
				bool isPartner = materialInfo.PartnerItem != null;

			 	newMaterialItemVc.Set(
					materialInfo.ItemType,
					isPartner,
					materialInfo.ItemIndex,
					GameIoc.PartnerViewModel.GetCurrentNumnberOfMaterials(materialInfo.ItemIndex, materialInfo.ItemType).ToString(), // ItemAmount
					materialInfo.NeedAmount.ToString());
			}

			// Held counts are read again here rather than reused from the loop. Each needs to be
			// at least NeedAmount.
			var isSameHoldMaterials = materialInfos.All(x => GameIoc.PartnerViewModel.GetCurrentNumnberOfMaterials(x.ItemIndex, x.ItemType) >= x.NeedAmount);
			return isSameHoldMaterials;
		}

		/// <summary>
		/// Turns off only the previous highlight and stores the new item. It does not turn on the
		/// new item's highlight.
		/// </summary>
		void SelectRefreshCheerInfo(int selectArrayIndex, PartnerCheerInfoItemViewController preSelectVc)
		{
			if(_preSelectVc != null)
			{
				_preSelectVc.SetSelectObj(false);
			}

			_preSelectVc = preSelectVc;

			_selectIndex = selectArrayIndex;
			SetCheerInfo();
		}

		void CheerOjectDeSpawnPool()
		{
			// Children are copied first because Despawn reparents each one to the pool transform,
			// which changes childCount and the indices during a direct loop.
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

		void MaterialDeSpawnPool()
		{
			var childObjct = new List<Transform>(_materialContent.childCount);

			for(int index = 0; index < _materialContent.childCount; index++)
			{
                childObjct.Add(_materialContent.GetChild(index));
			}

			foreach (var child in childObjct)
			{
				_cheerPool.Despawn(child, _cheerPool.transform);
			}
		}

		/// <summary>
		/// Unlock and level-up use the same enhance request, so both buttons run the same
		/// coroutine.
		/// </summary>
		public void ButtonTryLevelup()
		{
			BF_Sound.Instance.PlayUiButtonSound();
			StartCoroutine(ReceiveResultForCheerLevelUpAndTryUnlock());	
		}

		public void ButtonTryUnLock()
		{
			BF_Sound.Instance.PlayUiButtonSound();
			StartCoroutine(ReceiveResultForCheerLevelUpAndTryUnlock());
		}

		public void ButtonCancel()
		{
			ButtonClose();
		}

		/// <summary>
		/// Sends the enhance request for the selected cheer and waits for the reply. Only on
		/// success is the list rebuilt with isFistOpen false, keeping _selectIndex. On failure
		/// nothing on screen changes.
		/// </summary>
		IEnumerator ReceiveResultForCheerLevelUpAndTryUnlock()
		{
			WaitForResponse waitFor = null;

			waitFor = _partnerVm.RequestCheerEnhance(_cheerDescArray[_selectIndex]);
			yield return waitFor;

			if(waitFor.IsSuccess())
			{
				SetCheerInfoItems(false);
			}
		}

		/// <summary>
		/// Replaces this popup with the cheer list popup instead of only closing it.
		/// </summary>
		public void ButtonClose()
		{
			BF_Sound.Instance.PlayUiButtonSound();

			FlowNavigationHelper.Pop(this);
			FlowNavigationHelper.PushPopup<PartnerCheerViewController>(ePopupUi.Popup_PartnerCheer);
		}

		public void ButtonBlind()
		{
			ButtonClose();
		}

		public override void OnBackKey()
		{
			ButtonClose();
		}
	}

	/// <summary>
	/// Icon in the cheer list popup that shows the level, selection mark and lock state. A tap on
	/// an unlocked icon asks _cheerVc to make it the active cheer.
	/// </summary>
	public class PartnerCheerItemViewController : MonoBehaviour
	{
		[SerializeField]
		private PartnerCheerViewController _cheerVc;

		[SerializeField]
		private AtlasImage _iconImg;

		[SerializeField]
		private GameObject _activationObj;

		[SerializeField]
		private Button _activationBtn;

		[SerializeField]
		private Text _levelText;

		[SerializeField]
		private GameObject _lockObj;

		/// <summary>
		/// Holds the cheer id passed in by PartnerCheerViewController, and is used both for the
		/// sprite and for the change request.
		/// </summary>
		int _index;
		int _level;
		bool _isSelected;
		bool _isUnlocked;


		/// <summary>
		/// Pooled instances are reused, so old listeners are removed first. Only unlocked icons get
		/// a tap handler. Level 0 is shown as "Lv -".
		/// </summary>
		public void SetInfo(int index, int level, bool isSelected, bool isUnLocked)
		{
			_index = index;
			_level = level;
			_isSelected = isSelected;
			_isUnlocked = isUnLocked;

			_activationBtn.onClick.RemoveAllListeners();
			if(_isUnlocked)
			{
				_activationBtn.onClick.AddListener(ActiveCheerAction);
			}

			_activationObj.gameObject.SetActive(_isSelected);
			_lockObj.gameObject.SetActive(!_isUnlocked);

			_iconImg.spriteName = ResourceHelper.GetPartnerBuffName(_index);

			if(_level == 0)
			{
				_levelText.text = "Lv -";
			}
			else
			{
			_levelText.text = "Lv " + _level;
			}
		}

		/// <summary>
		/// Passes a callback that turns on _activationBtn. The list popup runs it only after the
		/// server accepts a change to a different cheer.
		/// </summary>
		public void ActiveCheerAction()
		{		
			_cheerVc.SetCheerBuff(_index, ()=>
			{
				_activationBtn.gameObject.SetActive(true);
				return;
			});
		}
	}
}
