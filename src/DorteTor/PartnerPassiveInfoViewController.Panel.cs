using System.Text;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor
{
	/// <summary>
	/// The detail panel of the selected partner's passive skills: the slot tapped in the list shows
	/// its name, the partner level it opens at and its abilities, and the slot before it loses its
	/// highlight.
	/// </summary>
	public class PartnerPassiveInfoViewController : MonoBehaviour
	{
		[SerializeField] private AtlasImage _skillImg;
		[SerializeField] private Text _nameText;
		[SerializeField] private Text _conditionLvText;
		[SerializeField] private Text _abilityText;

		private PartnerPassiveInfoItemViewController _preSelectVc;

		public void SetPassiveInfo(int _selectIndex, PartnerPassiveInfoItemViewController _selectVc)
		{
			if (_preSelectVc != null && _preSelectVc != _selectVc)
			{
				_preSelectVc.SetSelectObj(false);
			}
			_preSelectVc = _selectVc;

			PartnerPassiveSkillDesc[] passives = GameIoc.PartnerViewModel.GetPartnerSkill().Passive;
			if (_selectIndex < 0 || passives.Length <= _selectIndex)
			{
				return;
			}

			tb_PartnerSkillPassiveEx item = passives[_selectIndex].Item;
			_skillImg.spriteName = ResourceHelper.GetPartnerPassiveSkillName(item.SkillId);
			_nameText.text = BF_Localization.Instance.GetText(string.Format("PartnerSkillName_{0}", item.SkillId), eTextCategory.Partner);
			_conditionLvText.text = "Lv " + item.PartnerLevel;

			var itemData = BF_Singleton<BF_DataManager>.Instance.itemData;
			var builder = new StringBuilder();
			for (int type = 1; type < item.Ability.Length; type++)
			{
				if (item.Ability[type] == 0f)
					continue;

				if (builder.Length > 0)
					builder.Append('\n');
				builder.Append(itemData.GetAbilityTypeName(type)).Append(' ').Append(itemData.GetDisplayAbility((BF_Enum.eAbilityType)type, item.Ability[type]));
			}
			_abilityText.text = builder.ToString();
		}
	}
}
