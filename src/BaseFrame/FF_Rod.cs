using UnityEngine;

namespace BaseFrame
{
	/// <summary>
	/// The player's rod on the boat: its line, lure and reel display. Casting throws the lure; when
	/// it lands (after CASTING_TIME) the splash is left at the lure, the cast distance is shown and
	/// the wait for the bite begins.
	/// </summary>
	public class FF_Rod : MonoBehaviour
	{
		private const float CASTING_TIME = 1f;

		public FF_RodLure lure;
		public FF_RodLine rodLine;
		public FF_ReelDistanceInfo reelDistanceInfo;

		[SerializeField] private Animator animator;
		[SerializeField] private SkinnedMeshRenderer[] skinnedMeshRenderers;

		private FF_InGame_Ui inGame;

		public void Init(FF_InGame_Ui _inGame)
		{
			inGame = _inGame;
			RefreshAll();
		}

		public void RefreshAll()
		{
			reelDistanceInfo.Refresh();
		}

		public void SetStatus(eInGameStatus _status)
		{
			animator.Play(_status.ToString());
			switch (_status)
			{
				case eInGameStatus.Cast_ready:
					CancelInvoke("CompleteCasting");
					rodLine.SetTarget(lure.transform);
					break;
				case eInGameStatus.Casting:
					Invoke("CompleteCasting", CASTING_TIME);
					break;
			}
		}

		private void CompleteCasting()
		{
			if (!inGame.IsGameStatus(eInGameStatus.Casting))
			{
				return;
			}

			inGame.LurePlop = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnEffect(BF_PoolManager.ePoolMgrCategory.Effect, "LurePlop", true);
			inGame.LurePlop.parent = null;
			inGame.LurePlop.position = new Vector3(0f, 0f, lure.castingDistance / BF_Define.CALCULATE_CASTING_FISH_POS_FOR_DISTANCE);
			inGame.castingDistanceInfo.SetDistance(lure.castingDistance);
			inGame.castingDistanceInfo.SetActive(true);
			inGame.SetStatus(eInGameStatus.Bite_ready);
		}

		public void SetFightingEvent(eFightingEvent _event)
		{
			animator.SetInteger("fightingEvent", (int)_event);
		}

		public void SetActiveSkinnedMeshRenderers(bool _isActive)
		{
			for (int i = 0; i < skinnedMeshRenderers.Length; i++)
			{
				skinnedMeshRenderers[i].enabled = _isActive;
			}
		}

		public void SetLineTarget(Transform _target)
		{
			rodLine.SetTarget(_target);
		}
	}
}
