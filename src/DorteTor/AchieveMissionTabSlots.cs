using System.Collections.Generic;
using UnityEngine;

namespace DorteTor.UI
{
	/// <summary>
	/// The row of achievement tabs: the reference tab and the copies made of it beside it.
	/// </summary>
	public class AchieveMissionTabSlots : MonoBehaviour
	{
		[SerializeField] private GameObject reference;

		private readonly List<GameObject> slots = new List<GameObject>();

		public GameObject ReferenceGameObject()
		{
			return reference;
		}

		public int ReferenceCount()
		{
			return Mathf.Max(1, slots.Count);
		}

		/// <summary>
		/// Makes _reference the only slot, dropping every copy.
		/// </summary>
		public void Copy(GameObject _reference)
		{
			foreach (GameObject slot in slots)
			{
				if (slot != _reference)
					Destroy(slot);
			}
			slots.Clear();

			reference = _reference;
			slots.Add(reference);
		}

		public void CopyOthersAdd(int _count)
		{
			if (slots.Count == 0)
				slots.Add(reference);

			for (int i = 0; i < _count; i++)
				slots.Add(Instantiate(reference, reference.transform.parent));
		}

		public List<AchieveMissionTabListUnit> GetSlots(bool _includeInactive)
		{
			var list = new List<AchieveMissionTabListUnit>();
			foreach (GameObject slot in slots)
			{
				if (_includeInactive || slot.activeSelf)
					list.Add(slot.GetComponent<AchieveMissionTabListUnit>());
			}
			return list;
		}
	}
}
