using UnityEngine;
using UnityEngine.UI;
using BaseFrame;

namespace DorteTor
{
	/// <summary>
	/// A row of the partner status list: the ability's name, the partner's own value and the bonus
	/// on top of it.
	/// </summary>
	public class PartnerStatusListUnit : MonoBehaviour
	{
		[SerializeField] private Text _nameText;
		[SerializeField] private Text _valueText;
		[SerializeField] private Text _extraValueText;

		public void SetInfo(string _name, float _value, float _extraValue, BF_Enum.eAbilityType _type)
		{
			var itemData = BF_Singleton<BF_DataManager>.Instance.itemData;
			_nameText.text = _name;
			_valueText.text = itemData.GetDisplayAbility(_type, _value);
			_extraValueText.text = _extraValue > 0f ? "+" + itemData.GetDisplayAbility(_type, _extraValue) : string.Empty;
		}
	}
}
