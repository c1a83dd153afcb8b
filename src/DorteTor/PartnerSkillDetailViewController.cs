/*
 * Drives a popup for one partner skill, chosen by the skill_type parameter, showing its level
 * badge, its buff rows and an explanation panel that switches between the skill and one selected
 * buff. Show stores the parameters, and Setup fetches the skill description from PartnerViewModel,
 * draws the skill and buff list, then opens either the skill explanation or the requested buff.
 * Buff rows and material rows come from one shared SpawnPool and are despawned before each
 * rebuild, so each content transform holds only the current rows, in array order. The unlock,
 * enhance and buff-unlock buttons send requests through the view model and redraw only after a
 * successful response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BaseFrame;
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;
using DorteTor;
using PathologicalGames;
using Service = DorteTor.Service;

namespace DorteTor
{
/// <summary>
/// Popup controller whose state is rebuilt on every Show; the fields below the serialized groups
/// hold the current selection between button presses.
/// </summary>
public class PartnerSkillDetailViewController : PopupViewController
{
    /// <summary>
    /// Top area: skill type label, skill icon with lock and level badges, and the scroll content
    /// that receives the buff rows.
    /// </summary>
    [SerializeField]
	private SkillGroup _skillBind;

	/// <summary>
	/// Right-hand explanation panel, shared by the skill view and the buff view; SkillGroup and
	/// BuffGroup inside it are toggled so only one is visible.
	/// </summary>
	[SerializeField]
	private SkillExplainGroup _explainBind;

	[SerializeField]
	private CommandGroup _commandBind;

	/// <summary>
	/// Single pool for both buff rows and material rows; despawned rows are parented back under the
	/// pool's own transform.
	/// </summary>
	[SerializeField]
	private SpawnPool _pool;

	/// <summary>
	/// Full-screen button that closes the popup, the same as the Close button.
	/// </summary>
	[SerializeField]
	private Button _blindBtn;

	/// <summary>
	/// Skill icon button with three overlays: LockObject shows while the skill is locked, LevelObj
	/// shows the current level, and CondLevelObj shows the partner level needed while the skill
	/// level is 0.
	/// </summary>
	[Serializable]
	private class SkillStateImageButton : ImageButton
	{
		public GameObject LockObject;
		public GameObject LevelObj;
		public GameObject CondLevelObj;
	}

	[Serializable]
	private class SkillGroup
	{
		public Text Type;

		public Text Name;

		public SkillStateImageButton Skill;

		public GameObject SkillSelectObj;

		public Transform BuffScrollContent;

		public GameObject BuffPrefeb;
	}

	[Serializable]
	private class SkillExplainGroup
	{
		public AtlasImage Thumbnail;

		public GameObject LockObject;

		public Text Level;

		public Text Name;

		public Text Explain;

		public GameObject SkillGroup;

		public Text CurrentLevel;

		public Text CurrentAbility;
    
		public Text NextLevel;

		public Text NextAbility;

		public GameObject ConsumeObject;

		public AtlasImage ConsumeIcon;

		public Text ConsumeAmount;

		public Transform MaterialScrollContent;

		public GameObject MaterialPrefeb;

		public GameObject BuffGroup;

		public Text BuffAbility;

		public GameObject LockExplainObject;

		public Text LockExplain;

		public GameObject UnLockTextObj;

		public GameObject MaxLevelTextObj;

		public GameObject UnlockBtbObj;

		public GameObject SkillUpkBtbObj;
	}

	/// <summary>
	/// Each command has a pair of possible/impossible backgrounds; the code always activates
	/// exactly one of each pair, matching whether the command can be used right now.
	/// </summary>
	[Serializable]
	private class CommandGroup
	{
		public Button Close;

		public Button SkillEnhance;

		public GameObject _EnhancePossibleBg;

		public GameObject _EnhanceImpossibleBg;

		public TextButton SkillUnlock;

		public GameObject _unLockPossibleBg;

		public GameObject _unlockImpossibleBg;

		public TextButton BuffUnlock;

		public GameObject _buffPossibleBg;

		public GameObject _buffImpossibleBg;

		public Text BuffUnlockText;
	}

	/// <summary>
	/// Taken from the IoC container on every Setup, so a reopened popup always uses the current
	/// instance.
	/// </summary>
	private PartnerViewModel _partnerVm;

	/// <summary>
	/// Holds both the Active and the Auto descriptions plus PartnerIndex, which is used to build
	/// partner name text keys.
	/// </summary>
	private PartnerSkillDesc _skillDesc;

	/// <summary>
	/// Index into the selected skill's Buffs array; it also equals the sibling index of the
	/// matching row under BuffScrollContent, because rows are spawned in array order.
	/// </summary>
	private int _selectArrayIndex;

	/// <summary>
	/// Buff row currently highlighted; it stays null while the skill itself is selected, and the
	/// buff-unlock result is written back to this row.
	/// </summary>
	private PartnerSkillInfoItemViewController _preSelectVc;

	private BF_Enum.ePartnerSkillType _skillType;

	/// <summary>
	/// True while the explanation panel shows a buff rather than the skill.
	/// </summary>
	private bool _isBuff;

	/// <summary>
	/// Points at _skillDesc.Active for ActiveSkill and at _skillDesc.Auto for every other type,
	/// including the default None.
	/// </summary>
	private PartnerCommonSkillDesc _selectedSkillDesc;

	/// <summary>
	/// Listeners are added once here. SkillUnlock and SkillEnhance share one handler because both
	/// send the request for the skill's NextItem.
	/// </summary>
	private void Awake()
	{
		_commandBind.Close.onClick.AddListener(delegate
		{
		    FlowNavigationHelper.Pop(this);
        });
        _commandBind.SkillUnlock.Button.onClick.AddListener(ButtonSkillEnhance);
	    _commandBind.SkillEnhance.onClick.AddListener(ButtonSkillEnhance);
	    _commandBind.BuffUnlock.Button.onClick.AddListener(ButtonBuffEnhance);
	    _skillBind.Skill.Button.onClick.AddListener(SetupSkillExplain);
	    _blindBtn.onClick.AddListener(ButtonBlind);
	}

	/// <summary>
	/// Parameters must be read before Setup, which depends on _skillType, _isBuff and
	/// _selectArrayIndex; a missing skill_type becomes None, which selects the Auto skill.
	/// </summary>
	public override void Show(Parameters parameters)
	{
		base.Show(parameters);
        _skillType = parameters.GetValueOrDefault("skill_type", BF_Enum.ePartnerSkillType.None, true);
        _isBuff = parameters.GetValueOrDefault("buff", false, false);
        _selectArrayIndex = parameters.GetValueOrDefault("select_index", 0, false);
        Setup();
	}

	/// <summary>
	/// Rebuilds everything from fresh view-model data. The buff list must be spawned by SetupSkill
	/// before a buff row can be looked up by index.
	/// </summary>
	private void Setup()
	{
	    _partnerVm = GameIoc.ViewModel.GetInstance<PartnerViewModel>();
	    // Cleared so a highlight from a previous opening is not unselected on rows that have since
	    // been despawned.
	    _preSelectVc = null;
	    _skillDesc = _partnerVm.GetPartnerSkill();
	    _selectedSkillDesc = _skillType == BF_Enum.ePartnerSkillType.ActiveSkill ? _skillDesc.Active : _skillDesc.Auto;
        SetupSkill();
	    if (_isBuff)
	    {
	        // The row is found by sibling index, so select_index must be within the Buffs length
	        // or GetChild fails.
	        PartnerSkillInfoItemViewController prevVc = _skillBind.BuffScrollContent.GetChild(_selectArrayIndex).GetComponent<PartnerSkillInfoItemViewController>();
            prevVc.SetSelectObj(true);
            SetupBuffExplain(_selectArrayIndex, prevVc);
	    }
	    else
	    {
	        SetupSkillExplain();
	    }
	}

	/// <summary>
	/// Draws the skill icon and level badge, then rebuilds the buff rows; both the icon sprite name
	/// and the type label depend on whether this is the active or the auto skill.
	/// </summary>
	private void SetupSkill()
	{
	    _skillBind.Skill.Image.atlas = SingletonMonoBehaviour<AtlasManager>.Instance.GetPartnerSkillAtlas(_skillType);
	    _skillBind.Skill.Image.spriteName = _skillType == BF_Enum.ePartnerSkillType.ActiveSkill ? ResourceHelper.GetPartnerActiveSkillName(_selectedSkillDesc.SkillId) : ResourceHelper.GetPartnerAutoSkillName(_selectedSkillDesc.SkillId);
	    _skillBind.Skill.LockObject.SetActive(!_selectedSkillDesc.Unlocked);
	    _skillBind.Name.text = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("PartnerSkillName_{0}", _selectedSkillDesc.SkillId), eTextCategory.Partner);
	    _skillBind.Type.text = _skillType == BF_Enum.ePartnerSkillType.ActiveSkill ? BF_Singleton<BF_Localization>.Instance.GetText("PartnerSkill_Active", eTextCategory.Partner) : BF_Singleton<BF_Localization>.Instance.GetText("PartnerSkill_Auto", eTextCategory.Partner);
	    // A level of 0 means the skill is not learned yet, so the badge shows the partner level
	    // the skill requires instead; for example Item.PartnerLevel 10 shows "Lv 10" on
	    // CondLevelObj.
	    if (_selectedSkillDesc.Level == 0)
	    {
	        _skillBind.Skill.LevelObj.SetActive(false);
	        _skillBind.Skill.CondLevelObj.SetActive(true);
            _skillBind.Skill.CondLevelObj.GetComponentInChildren<Text>().text = "Lv " + _selectedSkillDesc.Item.PartnerLevel;
	    }
	    else
	    {
	        _skillBind.Skill.CondLevelObj.SetActive(false);
	        _skillBind.Skill.LevelObj.SetActive(true);
            _skillBind.Skill.LevelObj.GetComponentInChildren<Text>().text = "Lv " + _selectedSkillDesc.Level;
	    }
        SetupBuffList(_selectedSkillDesc.Buffs);
	}

    /// <summary>
    /// Despawns the old rows first so refreshes do not stack duplicates, then spawns one row per
    /// buff in array order. Each row's click calls SetupBuffExplain with that row's index and
    /// controller.
    /// </summary>
    private void SetupBuffList(PartnerSkillBuffDesc[] buffs)
    {
        BuffSkillDeSpawnPool();
        for (var i = 0; i < buffs.Length; i++)
        {
            var newSkillBuffItem = _pool.Spawn(_skillBind.BuffPrefeb, _skillBind.BuffScrollContent);
            newSkillBuffItem.gameObject.SetActive(true);
            // The Z position is reset because pooled objects keep their earlier local position
            // when reparented into the scroll content.
            newSkillBuffItem.SetLocalPositionZ(0);
            PartnerSkillInfoItemViewController vc = newSkillBuffItem.GetComponent<PartnerSkillInfoItemViewController>();
            string name = _skillType == BF_Enum.ePartnerSkillType.ActiveSkill ? ResourceHelper.GetPartnerActiveSkillBuffName(buffs[i].SkillId) : ResourceHelper.GetPartnerAutoSkillBuffName(buffs[i].SkillId);
            vc.Set(_skillType, i, buffs[i].ConditionLevel.ToString(), name, buffs[i].Unlocked);
            // Assigned with = rather than +=, so a reused pooled row never calls SetupBuffExplain
            // twice.
            vc.onClick = SetupBuffExplain;
        }
    } 
    
    /// <summary>
    /// Fills the parts shared by skill and buff explanations and shows either the unlock button
    /// (locked) or the enhance button (unlocked); callers still set the skill-only or buff-only
    /// groups afterwards.
    /// </summary>
    private void SetupSkillCommonExplain(string skillName, string skillLevel, string skillExplain,
        UnityEngine.U2D.SpriteAtlas atlas, string spriteName, bool isUnlock)
	{
	    _explainBind.Name.text = skillName;
	    _explainBind.Level.text = skillLevel;
	    _explainBind.Explain.text = skillExplain;
	    _explainBind.Thumbnail.atlas = atlas;
	    _explainBind.Thumbnail.spriteName = spriteName;
	    _commandBind.SkillUnlock.Button.gameObject.SetActive(!isUnlock);
	    _commandBind.SkillEnhance.gameObject.SetActive(isUnlock);
        _explainBind.LockExplainObject.SetActive(!isUnlock);
    }

    /// <summary>
    /// Shows the skill explanation: it clears every buff row highlight, despawns old material rows,
    /// and fills either the upgrade panel (unlocked) or the unlock requirement panel (locked).
    /// </summary>
    private void SetupSkillExplain()
	{
        if (_preSelectVc != null)
	    {
	        _preSelectVc.SetSelectObj(false);
	    }
	    _skillBind.SkillSelectObj.SetActive(true);
        _isBuff = false;
        // Material rows must be cleared before SetMaterialList spawns new ones, otherwise rows
        // from the previous view would remain.
        MaterialDeSpawnPool();
        for (var i = 0; i < _skillBind.BuffScrollContent.childCount; i++)
	    {
            var child = _skillBind.BuffScrollContent.GetChild(i);
	        var childScript = child.GetComponent<PartnerSkillInfoItemViewController>();
	        childScript.SetSelectObj(false);
	    }
        string skillName = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("PartnerSkillName_{0}", _selectedSkillDesc.SkillId), eTextCategory.Partner);
	    string skillExplain = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("PartnerSkilldesc_{0}", _selectedSkillDesc.SkillId), eTextCategory.Partner);

	    string skillLevel;
	    if (_selectedSkillDesc.Level == 0)
	    {
	        skillLevel = BF_Singleton<BF_Localization>.Instance.GetText("Partner_Skill_Lv_Locked", eTextCategory.Partner);
	    }
	    else
	    {
	        skillLevel = "Lv " + _selectedSkillDesc.Level;
	    }
	    var atlas = SingletonMonoBehaviour<AtlasManager>.Instance.GetPartnerSkillAtlas(_skillType);
	    var spriteName = _skillType == BF_Enum.ePartnerSkillType.ActiveSkill ? ResourceHelper.GetPartnerActiveSkillName(_selectedSkillDesc.SkillId) : ResourceHelper.GetPartnerAutoSkillName(_selectedSkillDesc.SkillId);
	    SetupSkillCommonExplain(skillName, skillLevel, skillExplain,atlas, spriteName, _selectedSkillDesc.Unlocked);
	    _explainBind.SkillGroup.SetActive(!_isBuff);
	    _explainBind.BuffGroup.SetActive(_isBuff);
	    _explainBind.UnLockTextObj.SetActive(!_selectedSkillDesc.Unlocked);
	    if (_selectedSkillDesc.Unlocked)
	    {
	        SetSkillStatusInfo();
	        // A null NextItem means the skill is at max level; the short-circuit on !isMax keeps
	        // NextItem from being read in that case.
	        bool isMax = _selectedSkillDesc.NextItem == null;
	        // SetMaterialList both spawns the material rows and reports whether every material is
	        // held in sufficient amount.
	        var isPossibleMaterial = !isMax && SetMaterialList();
	        _explainBind.MaxLevelTextObj.SetActive(isMax);
	        var isPossibleConsumeCost = !isMax && GameIoc.PlayerViewModel.CompareConsumeItemCount(_selectedSkillDesc.NextItem.CostType, _selectedSkillDesc.NextItem.CostAmount);
            _explainBind.ConsumeObject.SetActive(!isMax);
            _explainBind.SkillUpkBtbObj.SetActive(!isMax);
	        if (!isMax)
	        {
                _explainBind.ConsumeAmount.text = _selectedSkillDesc.NextItem.CostAmount.GetThousandCommaText();
                _explainBind.ConsumeIcon.spriteName = ResourceHelper.ItemSpriteName(_selectedSkillDesc.NextItem.CostType);
	        }
	        // Enhancing needs all three conditions: not at max level, enough currency for
	        // NextItem.CostAmount, and enough of every material.
	        var isPossibleEnhance = isPossibleConsumeCost && !isMax && isPossibleMaterial;
	        _commandBind.SkillEnhance.interactable = isPossibleEnhance;
            if (isPossibleEnhance)
            {
                _commandBind._EnhancePossibleBg.SetActive(true);
                _commandBind._EnhanceImpossibleBg.SetActive(false);
            }
            else
            {
                _commandBind._EnhancePossibleBg.SetActive(false);
                _commandBind._EnhanceImpossibleBg.SetActive(true);
            }
        }
	    else
	    {
	        // Current level and ability are blank for a locked skill; only the level it would
	        // unlock to is shown, in the Next fields.
	        _explainBind.CurrentAbility.text = string.Empty;
	        _explainBind.CurrentLevel.text = string.Empty;
	        _explainBind.MaxLevelTextObj.SetActive(false);

	        var myPartnerLevel = _partnerVm.GetPartnerLevel();
	        // Unlocking only checks the partner level; for example NextItem.PartnerLevel 10 with
	        // partner level 12 gives true, while level 8 gives false. A locked skill is expected
	        // to always have a NextItem.
	        var isPossibleUnlock = _selectedSkillDesc.NextItem.PartnerLevel <= myPartnerLevel;
	        var partnerName = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("PartnerName_{0}", _skillDesc.PartnerIndex), eTextCategory.Partner);
	        _explainBind.LockExplain.text = BF_Singleton<BF_Localization>.Instance.GetText("PartnerDescription_BuffUnlockCondition", eTextCategory.Partner) + ": " + partnerName + " Lv " + _selectedSkillDesc.NextItem.PartnerLevel;
	        _commandBind.SkillUnlock.Button.interactable = isPossibleUnlock;
	        if (isPossibleUnlock)
	        {
	            _commandBind._unLockPossibleBg.SetActive(true);
	            _commandBind._unlockImpossibleBg.SetActive(false);
	        }
	        else
	        {
	            _commandBind._unLockPossibleBg.SetActive(false);
	            _commandBind._unlockImpossibleBg.SetActive(true);
	        }
	        _explainBind.ConsumeObject.SetActive(false);
	        _explainBind.NextAbility.text = SkillAbilitiesToString(_selectedSkillDesc.NextItem);
            _explainBind.NextLevel.text = "Lv " + _selectedSkillDesc.NextItem.SkillLevel;
        }
	}

    /// <summary>
    /// Fills the current and next columns. At max level the next ability shows the max text and the
    /// next level repeats the current item's level, so both columns show the same level.
    /// </summary>
    private void SetSkillStatusInfo()
    {
        _explainBind.CurrentLevel.text = "Lv " + _selectedSkillDesc.Level;
        _explainBind.CurrentAbility.text = SkillAbilitiesToString(_selectedSkillDesc.Item);
        if (_selectedSkillDesc.NextItem != null)
        {
            _explainBind.NextAbility.text = SkillAbilitiesToString(_selectedSkillDesc.NextItem);
            _explainBind.NextLevel.text = "Lv " + _selectedSkillDesc.NextItem.SkillLevel;
        }
        else
        {
            _explainBind.NextAbility.text = BF_Singleton<BF_Localization>.Instance.GetText("PartnerSkill_Reinforce_Max", eTextCategory.Partner);
            _explainBind.NextLevel.text = "Lv " + _selectedSkillDesc.Item.SkillLevel; 
        }
    }

    /// <summary>
    /// Spawns one row per material needed for the next level, showing the held count against
    /// NeedAmount. It returns true only when every held count reaches its need, which is also true
    /// for an empty material list.
    /// </summary>
    private bool SetMaterialList()
    {
        var materials = _selectedSkillDesc.Materials;
        foreach (var material in materials)
        {
            var newMaterial = _pool.Spawn(_explainBind.MaterialPrefeb, _explainBind.MaterialScrollContent);
            newMaterial.gameObject.SetActive(true);
            newMaterial.SetLocalPositionZ(0);
            var vc = newMaterial.GetComponent<PartnerSkillInfoMaterialItemViewController>();
            // A material whose PartnerItem is set is shown by the row as a partner rather than as
            // an ordinary item.
            var isPartner = material.PartnerItem != null;
            vc.Set(material.ItemType, isPartner, material.ItemIndex, GameIoc.PartnerViewModel.GetCurrentNumnberOfMaterials(material.ItemIndex, material.ItemType).ToString(), material.NeedAmount.ToString());
        }

        bool isPossibleMaterial = materials.All(x => GameIoc.PartnerViewModel.GetCurrentNumnberOfMaterials(x.ItemIndex, x.ItemType) >= x.NeedAmount);

        return isPossibleMaterial;
    }

    /// <summary>
    /// Shows the explanation for one buff and remembers the clicked row and its index, which
    /// ReceiveResultForBuffEnhance later uses to send the request and update that row.
    /// </summary>
    private void SetupBuffExplain(int selectArrayIndex, PartnerSkillInfoItemViewController preSelectVc)
    {
        if (_preSelectVc != null)
        {
            _preSelectVc.SetSelectObj(false);
        }
        _skillBind.SkillSelectObj.SetActive(false);
        _preSelectVc = preSelectVc;
        _selectArrayIndex = selectArrayIndex;
        
        var desc = _selectedSkillDesc.Buffs[_selectArrayIndex];
        string skillName = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("PartnerSkillName_{0}", desc.SkillId), eTextCategory.Partner);
        string skillExplain = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("PartnerSkilldesc_{0}", desc.SkillId), eTextCategory.Partner);
        // Buffs have no level of their own, so the level label always shows the locked-level text.
        string skillLevel = BF_Singleton<BF_Localization>.Instance.GetText("Partner_Skill_Lv_Locked", eTextCategory.Partner);
        var atlas = SingletonMonoBehaviour<AtlasManager>.Instance.GetPartnerSkillBuffAtlas(_skillType);
        var spriteName = _skillType == BF_Enum.ePartnerSkillType.ActiveSkill ? ResourceHelper.GetPartnerActiveSkillBuffName(desc.SkillId) : ResourceHelper.GetPartnerAutoSkillBuffName(desc.SkillId);
        SetupSkillCommonExplain(skillName, skillLevel, skillExplain, atlas, spriteName, desc.Unlocked);
        _commandBind.BuffUnlock.Button.gameObject.SetActive(!desc.Unlocked);
        // Buffs have no material cost, so material rows left over from the skill view are
        // despawned and the consume area is hidden.
        MaterialDeSpawnPool();
        _explainBind.SkillGroup.SetActive(false);
        _explainBind.BuffGroup.SetActive(true);
        _explainBind.ConsumeObject.SetActive(false);
        _explainBind.LockExplainObject.SetActive(!desc.Unlocked);
        _explainBind.BuffAbility.text = BuffAbilitiesToString(desc);
        // A buff can be unlocked once the skill level reaches its ConditionLevel; for example
        // ConditionLevel 5 with skill level 3 keeps the button disabled, and level 5 enables it
        // unless the buff is already unlocked.
        var isPossibleLevel = desc.ConditionLevel <= _selectedSkillDesc.Level;
        _commandBind.BuffUnlock.Button.interactable = isPossibleLevel && !desc.Unlocked;
        // The background pair follows the interactable flag that was just computed, so it also
        // shows as impossible for a buff that is already unlocked.
        if (_commandBind.BuffUnlock.Button.interactable)
	    {
	        _commandBind._buffPossibleBg.SetActive(true);
	        _commandBind._buffImpossibleBg.SetActive(false);
	    }
	    else
	    {
	        _commandBind._buffPossibleBg.SetActive(false);
	        _commandBind._buffImpossibleBg.SetActive(true);
	    }
	    if (desc.Unlocked)
	    {
	        _commandBind.BuffUnlock.Label.text = BF_Singleton<BF_Localization>.Instance.GetText("PartnerSkill_Reinforce_UnlockComplete", eTextCategory.Partner);
            _commandBind.BuffUnlockText.text = string.Empty;
	    }
	    else
	    {
	        // partnerName is built here but the condition label below names the skill and its
	        // required level instead.
	        string partnerName = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("PartnerName_{0}", _skillDesc.PartnerIndex), eTextCategory.Partner);
            _commandBind.BuffUnlock.Label.text = BF_Singleton<BF_Localization>.Instance.GetText("PartnerDescription_BuffUnlockCondition", eTextCategory.Partner) + ": " + BF_Singleton<BF_Localization>.Instance.GetText(string.Format("PartnerSkillName_{0}", _selectedSkillDesc.SkillId), eTextCategory.Partner) + " Lv " + desc.ConditionLevel;
            _commandBind.BuffUnlockText.text = BF_Singleton<BF_Localization>.Instance.GetText("Partner_Skill_Unlock_Effect_Explain", eTextCategory.Partner);
        }
    }

    /// <summary>
    /// Plays the button sound and sends the request; the unlock and enhance buttons both come here.
    /// </summary>
    private void ButtonSkillEnhance()
	{
	    BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
	    ReceiveResultForSkillEnhance();
	}

    /// <summary>
    /// The buff request is waited on in a coroutine, so the result is handled on a later frame.
    /// </summary>
    private void ButtonBuffEnhance()
    {
        BF_Singleton<BF_Sound>.Instance.PlayUiButtonSound();
        StartCoroutine(ReceiveResultForBuffEnhance());
    }

    /// <summary>
    /// Sends the request for the next level's SkillIndex, which unlocks a locked skill or raises an
    /// unlocked one. On success it redraws the icon and buff list, then the skill explanation, in
    /// that order, because the explanation reads the selection state the list rebuild leaves.
    /// </summary>
    private void ReceiveResultForSkillEnhance()
	{

        if (_skillType == BF_Enum.ePartnerSkillType.ActiveSkill)
	    {
	        _partnerVm.RequestActiveSkillEnhance(_skillDesc.Active.NextItem.SkillIndex)
	            .OnSuccessContinueWith(() =>
	            {
	                SetupSkill();
	                SetupSkillExplain();
	            });
	    }
	    else
	    {
	        _partnerVm.RequestAutoSkillEnhance(_skillDesc.Auto.NextItem.SkillIndex)
	            .OnSuccessContinueWith(() =>
	            {
	                SetupSkill();
	                SetupSkillExplain();
	            });
	    }
	}

	/// <summary>
	/// Sends the buff unlock for the selected buff, waits for the response, and on success updates
	/// only the selected row with the buff's current data instead of rebuilding the whole list.
	/// </summary>
	private IEnumerator ReceiveResultForBuffEnhance()
	{
	    Service.WaitForResponse waitFor = null;
        switch (_skillType)
        {
            case BF_Enum.ePartnerSkillType.ActiveSkill:
                // The active request passes the skill id from Active.Item, while the auto request
                // passes Auto.SkillId.
                waitFor = _partnerVm.RequestActiveSkillBuffEnhance(_skillDesc.Active.Item.SkillId, _skillDesc.Active.Buffs[_selectArrayIndex].SkillId);
                break;
            case BF_Enum.ePartnerSkillType.AutoSkill:
            default:
                waitFor = _partnerVm.RequestAutoSkillBuffEnhance(_skillDesc.Auto.SkillId, _skillDesc.Auto.Buffs[_selectArrayIndex].SkillId);
                break;
        }

        yield return waitFor; // RequestActiveSkillBuffEnhance or RequestAutoSkillBuffEnhance

        // A failed response leaves the row and the explanation panel unchanged.
        if (waitFor.IsSuccess())
        {
            switch (_skillType)
            {
                case BF_Enum.ePartnerSkillType.ActiveSkill:
                    var activeName = ResourceHelper.GetPartnerActiveSkillBuffName(_skillDesc.Active.Buffs[_selectArrayIndex].SkillId);
                    _preSelectVc.Set(_skillType, _selectArrayIndex, _skillDesc.Active.Buffs[_selectArrayIndex].ConditionLevel.ToString(), activeName, _skillDesc.Active.Buffs[_selectArrayIndex].Unlocked);
                    _preSelectVc.ButtonSelectObj();
                    break;
                case BF_Enum.ePartnerSkillType.AutoSkill:
                default:
                    var autoName = ResourceHelper.GetPartnerAutoSkillBuffName(_skillDesc.Auto.Buffs[_selectArrayIndex].SkillId);
                    _preSelectVc.Set(_skillType, _selectArrayIndex, _skillDesc.Auto.Buffs[_selectArrayIndex].ConditionLevel.ToString(), autoName, _skillDesc.Auto.Buffs[_selectArrayIndex].Unlocked);
                    _preSelectVc.ButtonSelectObj();
                    break;
            }            
        }
    }

    /// <summary>
    /// Children are copied into a list first because each Despawn moves a child under the pool
    /// transform, which shrinks childCount and shifts indices during a direct loop.
    /// </summary>
    private void BuffSkillDeSpawnPool()
    {
        var parent = _skillBind.BuffScrollContent;
        var childrens = new List<Transform>(parent.childCount);
        for (var i = 0; i < parent.childCount; i++)
        {
            childrens.Add(parent.GetChild(i));
        }
        foreach (Transform child in childrens)
        {
            _pool.Despawn(child, _pool.transform);
        }
    }

    /// <summary>
    /// Same snapshot-then-despawn pattern as BuffSkillDeSpawnPool, applied to the material rows.
    /// </summary>
    private void MaterialDeSpawnPool()
    {
        var parent = _explainBind.MaterialScrollContent;
        var childrens = new List<Transform>(parent.childCount);
        for (var i = 0; i < parent.childCount; i++)
        {
            childrens.Add(parent.GetChild(i));
        }
        foreach (Transform child in childrens)
        {
            _pool.Despawn(child, _pool.transform);
        }
    }

    /// <summary>
    /// Builds the ability text for one skill level. A damage of 0 gives one line per positive stat
    /// in Abilities; otherwise a localized template chosen by how many status effects are set is
    /// formatted with damage and the status texts. Auto templates also take skillTimeMin and
    /// skillTimeMax first.
    /// </summary>
    private string SkillAbilitiesToString(PartnerSkillDetailDesc skillDetail)
    {
        if (_skillType == BF_Enum.ePartnerSkillType.ActiveSkill)
        {
            if (skillDetail.damage == 0)
            {
                var descBuilder = new StringBuilder();
                // lastIndex is the highest index whose ability is positive, so only that line goes
                // without a trailing newline. For example, Abilities {0, 5, 0, 3} gives lastIndex
                // 3 and the text "A1 +5\nA3 +3"; if no value is positive, LastOrDefault gives 0
                // and nothing is appended.
                int lastIndex = skillDetail.Abilities.Select((v, i) => new { Index = i, Value = v }).Where(x => x.Value > 0).Select(x => x.Index).LastOrDefault();

                // Index 0 is skipped; every other index is read as an eAbilityType for the stat
                // name and its display value.
                for (int i = 1; i < skillDetail.Abilities.Length; i++)
                {
                    var ability = skillDetail.Abilities[i];
                    if (ability <= 0) continue;
                    string abilityName = BF_Singleton<BF_DataManager>.Instance.itemData.GetAbilityTypeName(i);
                    string displayAbility = BF_Singleton<BF_DataManager>.Instance.itemData.GetDisplayAbility((BF_Enum.eAbilityType)i, ability);
                    if (lastIndex == i)
                    {
                        descBuilder.Append(abilityName + " +" + displayAbility);
                    }
                    else 
                    {
                        descBuilder.Append(abilityName + " +" + displayAbility + "\n");
                    }
                }
                return descBuilder.ToString();
            }
            else
            {
                // The template key and argument count depend on which status effects are non-zero:
                // none gives {0}=damage, one adds name and description, two adds both pairs.
                if (skillDetail.Statuseffect1 == 0 && skillDetail.Statuseffect2 == 0)
                {
                    var desc = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("Partner_ActiveSkill_NoneStatusEffect_{0}", skillDetail.SkillIndex), eTextCategory.Partner);
                    var att = string.Format(desc, skillDetail.damage);
                    return att;
                }
                else if (skillDetail.Statuseffect1 != 0 && skillDetail.Statuseffect2 == 0)
                {
                    var desc = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("Partner_ActiveSkill_SingleStatusEffect_{0}", skillDetail.SkillIndex), eTextCategory.Partner);
                    var status = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("StatusEffect_{0}", skillDetail.Statuseffect1), eTextCategory.StatusEffect);
                    var statusDesc = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("StatusEffectDesc_{0}", skillDetail.Statuseffect1), eTextCategory.StatusEffect);
                    var att = string.Format(desc, skillDetail.damage, status, statusDesc);
                    return att;
                }
                else if (skillDetail.Statuseffect1 != 0 && skillDetail.Statuseffect2 != 0)
                {
                    var desc = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("Partner_ActiveSkill_DoubleStatusEffect_{0}", skillDetail.SkillIndex), eTextCategory.Partner);
                    var status1 = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("StatusEffect_{0}", skillDetail.Statuseffect1), eTextCategory.StatusEffect);
                    var statusDesc1 = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("StatusEffectDesc_{0}", skillDetail.Statuseffect1), eTextCategory.StatusEffect);
                    var status2 = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("StatusEffect_{0}", skillDetail.Statuseffect2), eTextCategory.StatusEffect);
                    var statusDesc2 = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("StatusEffectDesc_{0}", skillDetail.Statuseffect2), eTextCategory.StatusEffect);
                    var att = string.Format(desc, skillDetail.damage, status1, statusDesc1, status2, statusDesc2);
                    return att;    
                }
            }
       }
        else
        {
            // Auto skill branch: the stat list is built the same way as the active one.
            if (skillDetail.damage == 0)
            {
                var descBuilder = new StringBuilder();
                int lastIndex = skillDetail.Abilities.Select((v, i) => new { Index = i, Value = v }).Where(x => x.Value > 0).Select(x => x.Index).LastOrDefault();

                for (int i = 1; i < skillDetail.Abilities.Length; i++)
                {
                    var ability = skillDetail.Abilities[i];
                    if (ability <= 0) continue;
                    string abilityName = BF_Singleton<BF_DataManager>.Instance.itemData.GetAbilityTypeName(i);
                    string displayAbility = BF_Singleton<BF_DataManager>.Instance.itemData.GetDisplayAbility((BF_Enum.eAbilityType)i, ability);
                    if (lastIndex == i)
                    {
                        descBuilder.Append(abilityName + " +" + displayAbility);
                    }
                    else
                    {
                        descBuilder.Append(abilityName + " +" + displayAbility + "\n");
                    }
                }
                return descBuilder.ToString();
            }
            else
            {
                if (skillDetail.Statuseffect1 == 0 && skillDetail.Statuseffect2 == 0)
                {
                    // Auto templates start with the trigger time range, so damage moves to {2} and
                    // status texts follow from {3}.
                    var desc = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("Partner_AutoSkill_NoneStatusEffect_{0}", skillDetail.SkillIndex), eTextCategory.Partner);
                    var att = string.Format(desc, skillDetail.skillTimeMin, skillDetail.skillTimeMax, skillDetail.damage);
                    return att;
                }
                else if (skillDetail.Statuseffect1 != 0 && skillDetail.Statuseffect2 == 0)
                {
                    var desc = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("Partner_AutoSkill_SingleStatusEffect_{0}", skillDetail.SkillIndex), eTextCategory.Partner);
                    var status = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("StatusEffect_{0}", skillDetail.Statuseffect1), eTextCategory.StatusEffect);
                    var statusDesc = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("StatusEffectDesc_{0}", skillDetail.Statuseffect1), eTextCategory.StatusEffect);
                    var att = string.Format(desc, skillDetail.skillTimeMin, skillDetail.skillTimeMax, skillDetail.damage, status, statusDesc);
                    return att;
                }
                else if (skillDetail.Statuseffect1 != 0 && skillDetail.Statuseffect2 != 0)
                {
                    var desc = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("Partner_AutoSkill_DoubleStatusEffect_{0}", skillDetail.SkillIndex), eTextCategory.Partner);
                    var status1 = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("StatusEffect_{0}", skillDetail.Statuseffect1), eTextCategory.StatusEffect);
                    var statusDesc1 = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("StatusEffectDesc_{0}", skillDetail.Statuseffect1), eTextCategory.StatusEffect);
                    var status2 = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("StatusEffect_{0}", skillDetail.Statuseffect2), eTextCategory.StatusEffect);
                    var statusDesc2 = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("StatusEffectDesc_{0}", skillDetail.Statuseffect2), eTextCategory.StatusEffect);
                    var att = string.Format(desc, skillDetail.skillTimeMin, skillDetail.skillTimeMax, skillDetail.damage, status1, statusDesc1, status2, statusDesc2);
                    return att;
                }
            }
       }
        // Reached when damage is non-zero but only Statuseffect2 is set, which matches none of the
        // template cases.
        return string.Empty;
    }

    /// <summary>
    /// Builds one line per positive buff ability, using a localized template keyed by the buff
    /// ability enum name. How each value is formatted depends on its index, and the last positive
    /// index gets no trailing newline, as in SkillAbilitiesToString.
    /// </summary>
    private string BuffAbilitiesToString(PartnerSkillBuffDesc partnerBuffDesc)
    {
        if (_skillType == BF_Enum.ePartnerSkillType.ActiveSkill)
        {
            var descBuilder = new StringBuilder();
            int lastIndex = partnerBuffDesc.Abilities.Select((v, i) => new { Index = i, Value = v }).Where(x => x.Value > 0).Select(x => x.Index).LastOrDefault();
            for (int i = 1; i < partnerBuffDesc.Abilities.Length; i++)
            {
                var ability = partnerBuffDesc.Abilities[i];
                if (ability <= 0) continue;
                string name;
                // For active buffs, index 5 holds a status effect id, so the template receives
                // that effect's name and description rather than a number.
                if (i == 5)
                {
                    string status = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("StatusEffect_{0}", ability), eTextCategory.StatusEffect);
                    string statusDesc = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("StatusEffectDesc_{0}", ability), eTextCategory.StatusEffect);
                    name = string.Format(BF_Singleton<BF_Localization>.Instance.GetText(string.Format("Partner_Skill_ActiveBuff_{0}", (BF_Enum.eActiveBuffAbilityType)i), eTextCategory.Partner), status, statusDesc);
                }
                else if (i == 2 || i == 4)
                {
                    // Indexes 2 and 4 are passed as they are; every other index is multiplied by
                    // 100 before formatting into the template.
                    name = string.Format(BF_Singleton<BF_Localization>.Instance.GetText(string.Format("Partner_Skill_ActiveBuff_{0}", (BF_Enum.eActiveBuffAbilityType)i), eTextCategory.Partner), ability);
                }
                else
                {
                    name = string.Format(BF_Singleton<BF_Localization>.Instance.GetText(string.Format("Partner_Skill_ActiveBuff_{0}", (BF_Enum.eActiveBuffAbilityType)i), eTextCategory.Partner), ability * 100);    
                }
                if (lastIndex == i)
                {
                    descBuilder.Append(name);
                }
                else
                {
                    descBuilder.Append(name + "\n");    
                }
            }
            return descBuilder.ToString();

        }
        else
        {
            
            var descBuilder = new StringBuilder();
            int lastIndex = partnerBuffDesc.Abilities.Select((v, i) => new { Index = i, Value = v }).Where(x => x.Value > 0).Select(x => x.Index).LastOrDefault();
            for (int i = 1; i < partnerBuffDesc.Abilities.Length; i++)
            {
                var ability = partnerBuffDesc.Abilities[i];
                if (ability <= 0) continue;
                string name;
                // For auto buffs, index 7 holds the status effect id, while indexes 1, 2, 4 and 6
                // are passed as they are and the rest are multiplied by 100.
                if (i == 7)
                {
                    string status = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("StatusEffect_{0}", ability), eTextCategory.StatusEffect);
                    string statusDesc = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("StatusEffectDesc_{0}", ability), eTextCategory.StatusEffect);
                    name = string.Format(BF_Singleton<BF_Localization>.Instance.GetText(string.Format("Partner_AutoSkill_AutoBuff_{0}", (BF_Enum.eAutoBuffAbilityType)i), eTextCategory.Partner), status, statusDesc);
                }
                else if (i == 6 || i == 4 || i == 2 || i == 1)
                {
                    name = string.Format(BF_Singleton<BF_Localization>.Instance.GetText(string.Format("Partner_AutoSkill_AutoBuff_{0}", (BF_Enum.eAutoBuffAbilityType)i), eTextCategory.Partner), ability);
                }
                else
                {
                    name = string.Format(BF_Singleton<BF_Localization>.Instance.GetText(string.Format("Partner_AutoSkill_AutoBuff_{0}", (BF_Enum.eAutoBuffAbilityType)i), eTextCategory.Partner), ability * 100);    
                }
                if (lastIndex == i)
                {
                    descBuilder.Append(name);
                }
                else
                {
                    descBuilder.Append(name + "\n");    
                }
            }
            return descBuilder.ToString(); 
        }
    }
    
    /// <summary>
    /// Public so it can also be the target of the full-screen button; it closes the popup the same
    /// way as Close.
    /// </summary>
    public void ButtonBlind()
    {
        FlowNavigationHelper.Pop(this);
    }
        
}
}
