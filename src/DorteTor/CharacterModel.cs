using BaseFrame;
using UnityEngine;

namespace DorteTor
{
	/// <summary>
	/// A partner's model under its CharacterSystem; its bones are found by name (a model that lacks
	/// the bone, as a blank placeholder does, gives its child of that name).
	/// </summary>
	public class CharacterModel : MonoBehaviour
	{
		public GameObject FindObject(string _name)
		{
			GameObject bone = BF_Util.FindObject(gameObject, _name);
			return bone != null ? bone : transform.Find(_name).gameObject;
		}
	}
}
