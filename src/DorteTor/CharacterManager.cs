using BaseFrame;
using System.Collections.Generic;
using UnityEngine;

namespace DorteTor
{
	/// <summary>
	/// Keeps one character for each partner, made on first use. A scene borrows it under its own
	/// anchor and hands it back; ClearCharacterDict drops them all.
	/// </summary>
	public class CharacterManager : MonoBehaviourSingleton<CharacterManager>
	{
		private readonly Dictionary<int, CharacterSystem> characterDict = new Dictionary<int, CharacterSystem>();

		public CharacterSystem GetCharaterAncherTrans(int _partnerIndex)
		{
			CharacterSystem character;
			if (!characterDict.TryGetValue(_partnerIndex, out character) || character == null)
			{
				character = new GameObject(string.Format("Character_{0}", _partnerIndex)).AddComponent<CharacterSystem>();
				character.Init(_partnerIndex);
				characterDict[_partnerIndex] = character;
				ReturnCharacter(character);
			}

			character.gameObject.SetActive(true);
			return character;
		}

		public void ReturnCharacter(CharacterSystem _character)
		{
			_character.transform.SetParentLocalReset(transform);
			_character.gameObject.SetActive(false);
		}

		public void ClearCharacterDict()
		{
			foreach (CharacterSystem character in characterDict.Values)
			{
				if (character != null)
				{
					Destroy(character.gameObject);
				}
			}

			characterDict.Clear();
		}
	}
}
