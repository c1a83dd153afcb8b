/*
 * Fills a companion skill popup from the partner view model. On show it switches the companion
 * animation, restores the passive list's scroll position, reads the skill description once, and
 * rebuilds three lists of pooled item views. Each list builder first returns every child of its
 * scroll content to the shared spawn pool, then spawns one item per passive skill, or one per buff
 * of the active or automatic skill. Returning to the foreground rebuilds the lists from the cached
 * description without reading it again. Closing by button, blind or back key restores the idle
 * animation, re-enables the main screen interactions and pops the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using PathologicalGames;
using DorteTor;
using BaseFrame;
using UniRx;

public class PartnerSkillViewController : PopupViewController
{
    [SerializeField]
    private Button _closeBtn;
    [SerializeField]
    private Text _descriptionText;
    [SerializeField]
    private Button _blindBtn;

    [Header("ClonePrefeb")]
    [SerializeField]

    private GameObject _passiveSkillPrefeb;
    [SerializeField]
    private GameObject _activeAndAutoSkillPrefeb;
    [SerializeField]
    private SpawnPool _skillPool;

    [Header("PassiveSkill")]
    [SerializeField]
    private RectTransform _passiveScrollContent;

    [Header("ActiveSkill")]
    [SerializeField]
    private Button _activeBtn;

    [SerializeField]
    private RectTransform _activeScrollContent;
    [SerializeField]
    private AtlasImage _activeImg;
    [SerializeField]
    private Text _activeNameText;
    [SerializeField]
    private Text _activeSkillLvText;
    [SerializeField]
    private GameObject _activeNewMark;
    
    [Header("AutoSkill")]
    [SerializeField]
    private Button _autoBtn;

    [SerializeField]
    private RectTransform _autoScrollContent;
    [SerializeField]
    private AtlasImage _autoImg;
    [SerializeField]
    private Text _autoNameText;
    [SerializeField]
    private GameObject _autoSkillLvObj;
    [SerializeField]
    private GameObject _autoSkillcondLvObj;
    [SerializeField]
    private GameObject _autoSkillLockObj;
    [SerializeField]
    private GameObject _autoNewMark;

    PartnerViewModel _partnerVm;

    PartnerSkillDesc _skillDec;

    Vector2 _passiveDefaultContent;

    private void Awake()
    {
        _closeBtn.onClick.AddListener(ButtonClose);
        _activeBtn.onClick.AddListener(ButtonActive);
        _autoBtn.onClick.AddListener(ButtonAuto);
        // Captured once, so every later Show puts the passive list back at the position it had
        // when the popup was created.
        _passiveDefaultContent = _passiveScrollContent.anchoredPosition;
        _blindBtn.onClick.AddListener(ButtonBlind);
    }

    public override void Show(Parameters parameters)
    {
        base.Show(parameters);
        // Init must follow the base Show, because the list builders read _partnerVm and _skillDec,
        // and only Init assigns them.
        Init();
    }

    public override void OnForeground(string closedEntityName)
    {
        base.OnForeground(closedEntityName);

        // _skillDec is not fetched again here, so levels and lock state come from the last Show,
        // while the new marks query the view model live.
        SetPassiveSkillList();
        SetActiveSkillList();
        SetAutoSkillList();
    }

    void Init()
    {
        MessageBroker.Default.Publish(new Partner3DObjectViewController.ChangeAnimationMessage()
        {
            AniValue = BF_Enum.eNpcAniValue.look_loop
        });
        _partnerVm = GameIoc.ViewModel.GetInstance<PartnerViewModel>();
        _passiveScrollContent.anchoredPosition = _passiveDefaultContent;
        // This must come after the view model is resolved and before the three builders, which all
        // dereference _skillDec.
        _skillDec = _partnerVm.GetPartnerSkill();
        SetPassiveSkillList();
        SetActiveSkillList();
        SetAutoSkillList();
    }

    void SetPassiveSkillList()
    {
        // Clearing first keeps repeated rebuilds, for example from OnForeground, from appending a
        // second copy of every item.
        PassiveSkillDeSpawnPool();

        if (_skillDec.Passive.Length <= 0)
        {
            return;
        }

        for (int i = 0; i < _skillDec.Passive.Length; i++)
        {
            var soul = _skillPool.Spawn(_passiveSkillPrefeb, _passiveScrollContent);
            soul.gameObject.SetActive(true);
            // The local z is zeroed so a reused pooled instance sits in the content's plane
            // whatever its previous placement.
            soul.SetLocalPositionZ(0);
            var item = soul.GetComponent<PartnerSkillPassiveItemViewController>();
            
            // Items get their index in array order, so with three passives they receive 0, 1 and 2
            // and appear as children in that order.
            item.SetInfo(_skillDec.Passive[i], i, _partnerVm.SelectedPartnerLevel.Value, true);
        }
    }

    void SetActiveSkillList()
    {
        ActiveSkillDeSpawnPool();
        _activeImg.spriteName = ResourceHelper.GetPartnerActiveSkillName(_skillDec.Active.Item.SkillId);
        _activeNameText.text = BF_Localization.Instance.GetText(string.Format("PartnerSkillName_{0}", _skillDec.Active.Item.SkillId), eTextCategory.Partner);
        _activeSkillLvText.text = "Lv " + _skillDec.Active.Level;
        _activeNewMark.SetActive(_partnerVm.IsActiveSkillNotifications());

        // The header shows one icon and level, while the list below gets one item per buff; an
        // empty buff array leaves only the header.
        for (int i = 0; i < _skillDec.Active.Buffs.Length; i++)
        {
            var soul = _skillPool.Spawn(_activeAndAutoSkillPrefeb, _activeScrollContent);
            soul.gameObject.SetActive(true);
            soul.SetLocalPositionZ(0);
            var item = soul.GetComponent<PartnerSkillItemViewController>();

            item.SetInfo(BF_Enum.ePartnerSkillType.ActiveSkill, _skillDec, i, true);
        }
    }

    void SetAutoSkillList()
    {
        AutoDeSpawnPool();

        _autoImg.spriteName = ResourceHelper.GetPartnerAutoSkillName(_skillDec.Auto.SkillId);
        _autoNameText.text = BF_Localization.Instance.GetText(string.Format("PartnerSkillName_{0}", _skillDec.Auto.SkillId), eTextCategory.Partner);
        // At level 0, the unlock requirement is shown instead of a level. For example, Level 0
        // with Item.PartnerLevel 10 hides the level object and shows "Lv 10" in the condition
        // object.
        if (_skillDec.Auto.Level == 0)
        {
            _autoSkillLvObj.SetActive(false);
            _autoSkillcondLvObj.SetActive(true);
            _autoSkillcondLvObj.GetComponentInChildren<Text>().text = "Lv " + _skillDec.Auto.Item.PartnerLevel;
        }
        else
        {
            _autoSkillcondLvObj.SetActive(false);
            _autoSkillLvObj.SetActive(true);
            _autoSkillLvObj.GetComponentInChildren<Text>().text = "Lv " + _skillDec.Auto.Level;
        }

        // The lock overlay follows Unlocked on its own, not Level.
        _autoSkillLockObj.SetActive(!_skillDec.Auto.Unlocked);
        _autoNewMark.SetActive(_partnerVm.IsAutoSkillNotifications());

        for (int i = 0; i < _skillDec.Auto.Buffs.Length; i++)
        {
            var soul = _skillPool.Spawn(_activeAndAutoSkillPrefeb, _autoScrollContent);
            soul.gameObject.SetActive(true);
            soul.SetLocalPositionZ(0);
            var item = soul.GetComponent<PartnerSkillItemViewController>();

            item.SetInfo(BF_Enum.ePartnerSkillType.AutoSkill, _skillDec, i, true);
        }
    }

    void PassiveSkillDeSpawnPool()
    {
        // Children are copied out first because Despawn reparents each one under the pool's
        // transform, which shifts childCount and indices during a direct loop.
        var soulCounts = new List<Transform>(_passiveScrollContent.childCount);
        for (int i = 0; i < _passiveScrollContent.childCount; ++i)
        {
            soulCounts.Add(_passiveScrollContent.GetChild(i));
        }

        foreach (var item in soulCounts)
        {
            _skillPool.Despawn(item, _skillPool.transform);
        }
    }

    void ActiveSkillDeSpawnPool()
    {
        var soulCounts = new List<Transform>(_activeScrollContent.childCount);
        for (int i = 0; i < _activeScrollContent.childCount; ++i)
        {
            soulCounts.Add(_activeScrollContent.GetChild(i));
        }

        foreach (var item in soulCounts)
        {
            _skillPool.Despawn(item, _skillPool.transform);
        }
    }

    void AutoDeSpawnPool()
    {
        var soulCounts = new List<Transform>(_autoScrollContent.childCount);
        for (int i = 0; i < _autoScrollContent.childCount; ++i)
        {
            soulCounts.Add(_autoScrollContent.GetChild(i));
        }

        foreach (var item in soulCounts)
        {
            _skillPool.Despawn(item, _skillPool.transform);
        }
    }

    public void ButtonClose()
    {
        MessageBroker.Default.Publish(new Partner3DObjectViewController.ChangeAnimationMessage()
        {
            AniValue = BF_Enum.eNpcAniValue.stand_basic_loop
        });
        // Re-enables the main screen interactions, leaving only the partner option flag off,
        // before the popup is removed.
        MessageBroker.Default.Publish(new ActivePartnerMainInteraction()
        {
            isPartnerClick = true, isMainmenu = true, isPartnerbowl = true, isPartnerOtion = false,
            isPullView = true, isInfo = true,
        });
        FlowNavigationHelper.Pop(this);
    }

    public void ButtonBlind()
    {
        // Tapping the blind behind the popup closes it exactly like the close button.
        ButtonClose();
    }


    public void ButtonActive()
    {
        // Both detail buttons push the same popup and differ only in the "skill_type" parameter.
        var popupParam = FlowNavigationHelper.SpawnParam();
        popupParam["skill_type"] = BF_Enum.ePartnerSkillType.ActiveSkill;
        FlowNavigationHelper.PushPopup(ePopupUi.Popup_PartnerSkillDetail, popupParam);
    }

    public void ButtonAuto()
    {
        var popupParam = FlowNavigationHelper.SpawnParam();
        popupParam["skill_type"] = BF_Enum.ePartnerSkillType.AutoSkill;
        FlowNavigationHelper.PushPopup(ePopupUi.Popup_PartnerSkillDetail, popupParam);
    }

    public override void OnBackKey()
    {
        // The back key closes the popup the same way as the close button.
        ButtonClose();
    }
}
