using DorteTor;
using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// Plays a fish model's animations (swim, bitten, struggle, landing) on its Animator.
	/// </summary>
	public class FF_FishAni : MonoBehaviour
	{
		private Animator animator;

		public void SetFishAni(int _fishType)
		{
			animator = GetComponentInChildren<Animator>();
			if (animator == null)
			{
				animator = gameObject.AddComponent<Animator>();
			}

			animator.SetInteger("fishType", _fishType);
		}

		public void PlayAni(eFishAni _ani)
		{
			animator.Play(_ani.ToString());
		}

		public AnimatorStateInfo GetAnimatorStateInfo()
		{
			return animator.GetCurrentAnimatorStateInfo(0);
		}
	}
}
