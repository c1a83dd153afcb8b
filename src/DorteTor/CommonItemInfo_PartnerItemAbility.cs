/*
 * Shows a partner item's abilities as text: Open makes the object visible, then writes one line
 * for each non-zero entry of the row's Ability array, named and formatted by the item data.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;

namespace DorteTor
{
	/// <summary>
	/// The abilities a wearable partner item gives, one line for each non-zero ability.
	/// </summary>
	public class CommonItemInfo_PartnerItemAbility : MonoBehaviour
	{
		[SerializeField] private Text _textAbility;

		public void SetActive(bool _isActive)
		{
			gameObject.SetActive(_isActive);
		}

		public void Open(tb_PartnerItemEx _tbPartnerItem)
		{
			SetActive(true);

			var itemData = BF_DataManager.Instance.itemData;
			var builder = new StringBuilder();
			// Starts at 1, so entry 0 is never shown; a null Ability array gives an empty text.
			for (int type = 1; _tbPartnerItem.Ability != null && type < _tbPartnerItem.Ability.Length; type++)
			{
				if (_tbPartnerItem.Ability[type] == 0f)
					continue;

				if (builder.Length > 0)
					builder.Append('\n');
				builder.Append(itemData.GetAbilityTypeName(type)).Append(" +")
					.Append(itemData.GetDisplayAbility((BF_Enum.eAbilityType)type, _tbPartnerItem.Ability[type]));
			}
			_textAbility.text = builder.ToString();
		}
	}
}
