using BaseFrame;
using UnityEngine;

namespace DorteTor
{
	/// <summary>
	/// A partner's model under its CharacterSystem; its bones are found by name.
	/// </summary>
	public class CharacterModel : MonoBehaviour
	{
		public GameObject FindObject(string _name)
		{
			return BF_Util.FindObject(gameObject, _name);
		}
	}
}
