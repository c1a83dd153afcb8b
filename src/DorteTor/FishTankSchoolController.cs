using System.Collections.Generic;
using UnityEngine;
using BaseFrame;

namespace DorteTor
{
	/// <summary>
	/// The fish swimming in the open tank: one model for each fish of the tank, at its own size,
	/// placed in the swim area.
	/// </summary>
	public class FishTankSchoolController : MonoBehaviour
	{
		[SerializeField] private Transform _swimArea;
		[SerializeField] private Vector3 _swimRange = new Vector3(3f, 1.5f, 1f);

		private readonly Dictionary<int, Transform> _fishes = new Dictionary<int, Transform>();

		public void FHAddFish(int _id, int _fishIndex, Vector3 _size)
		{
			if (_fishes.ContainsKey(_id))
				return;

			Transform fish = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnFish(_fishIndex, true);
			fish.SetParent(_swimArea, false);
			fish.localScale = _size;
			fish.localPosition = new Vector3(
				Random.Range(-_swimRange.x, _swimRange.x),
				Random.Range(-_swimRange.y, _swimRange.y),
				Random.Range(-_swimRange.z, _swimRange.z));
			_fishes.Add(_id, fish);
		}

		public void FHAllRemoveFish()
		{
			foreach (Transform fish in _fishes.Values)
			{
				BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Fish, fish);
			}
			_fishes.Clear();
		}
	}
}
