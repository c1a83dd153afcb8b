using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace DorteTor
{
	/// <summary>
	/// One buff of a partner's active or auto skill: icon, the skill level it opens at and a lock
	/// until it is unlocked. In the skill popup a tap opens the skill's detail popup.
	/// </summary>
	public class PartnerSkillItemViewController : MonoBehaviour
	{
		[SerializeField] private AtlasImage _buffImg;
		[SerializeField] private Text _conditionLvText;
		[SerializeField] private GameObject _lockObj;
		[SerializeField] private Button _button;

		private BF_Enum.ePartnerSkillType _skillType;

		public void SetInfo(BF_Enum.ePartnerSkillType _type, PartnerSkillDesc _skillDesc, int _buffIndex, bool _isClickable)
		{
			_skillType = _type;

			PartnerSkillBuffDesc buff;
			if (_type == BF_Enum.ePartnerSkillType.ActiveSkill)
			{
				buff = _skillDesc.Active.Buffs[_buffIndex];
				_buffImg.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.PartnerActiveSkillBuff);
				_buffImg.spriteName = ResourceHelper.GetPartnerActiveSkillBuffName(buff.SkillId);
			}
			else
			{
				buff = _skillDesc.Auto.Buffs[_buffIndex];
				_buffImg.atlas = AtlasManager.Instance.GetAtlas(AtlasManager.AtlasType.PartnerAutoSkillBuff);
				_buffImg.spriteName = ResourceHelper.GetPartnerAutoSkillBuffName(buff.SkillId);
			}

			_conditionLvText.text = "Lv " + buff.ConditionLevel;
			_lockObj.SetActive(!buff.Unlocked);

			_button.onClick.RemoveAllListeners();
			_button.interactable = _isClickable;
			if (_isClickable)
			{
				_button.onClick.AddListener(ButtonDetail);
			}
		}

		public void ButtonDetail()
		{
			var popupParam = FlowNavigationHelper.SpawnParam();
			popupParam["skill_type"] = _skillType;
			FlowNavigationHelper.PushPopup(ePopupUi.Popup_PartnerSkillDetail, popupParam);
		}
	}
}
