/*
 * Sets up the in-game scene. Initialize spawns the map for the last played stage under mapParent
 * and pushes the InGame_Ui page. It hands that page the scene objects, starts either at
 * Fishing_Prepare_Delay or at cast ready, then anchors the camera on the boat. Finalized returns
 * the map to the pool.
 */
using BaseFrame;
using DorteTor.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorteTor
{
    public class InGame_SceneMain : BaseFrame.SceneController
    {
        public Transform mapParent;
        private Transform map;

        public Renderer waterRenderer = null;
		public WaterSplashOnCamera waterSplashOnCamera = null;

        public Transform boat = null;
        public FF_Rod rod = null;
		public FF_NPC npc = null;
		public FF_InGameRetryFishContainer retryFishContainer = null;

        public Transform brakeArrow = null;

        public BaseFrame.FishMoveDatumPoint fishMoveDatumPoint = null;
        public int fishIndex;
        public float fishScale;

		public float feverTouchTime;

        public override void Initialize(Parameters parameters)
        {
            base.Initialize(parameters);

			Spawn();
			BaseFrame.FF_InGame_Ui ui = FlowNavigationHelper.PushPage<BaseFrame.FF_InGame_Ui>(ePageUi.InGame_Ui);
			ui.InitSetting(waterRenderer, waterSplashOnCamera, boat, rod, npc, retryFishContainer, brakeArrow, fishMoveDatumPoint, fishIndex, fishScale, feverTouchTime);


			// 디버그 - 수중 안경 쓰고 있는 상태로 시작되도록 처리하는 코드네...
			if (BF_Singleton<BF_DataManager>.Instance.isInGameStartSunglasses)
			{
				// Both flags are cleared so the sunglasses start happens only once.
				BF_Singleton<BF_DataManager>.Instance.isInGameStartSunglasses = false;
				BF_Singleton<BF_DataManager>.Instance.isFromInGamePopupMenu = false;

				ui.Init(eInGameStatus.Fishing_Prepare_Delay);
			}
			else
			{
				ui.StartCastReady();
			}


			BF_Camera.Instance.GetCameraController().Anchor = boat;
        }

        void Spawn()
        {
			// The stored value is a position in the stage list, not a table index; for example,
			// position 2 maps to list[2].Index, and an Index of 105 spawns "World_105".
			int stageIndex = BF_Singleton<BF_DataManager>.Instance.playerData.LoadLastPlayStageListIndex();
			List<tb_Stage> tbMasterCupList = TableData.Instance.GetStageToList();
			int indexMap = tbMasterCupList[stageIndex].Index;

			map = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnMap("World_" + indexMap, true);

			// The map is placed under mapParent at unit scale and zero local position, whatever
			// pooled transform it had.
			map.SetParent(mapParent);
			map.localScale = Vector3.one;
			map.localPosition = Vector3.zero;
		}

        public override void Finalized()
        {
            base.Finalized();

            // The map goes back to the Map pool at once, with a 0 delay.
            BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Map, map, 0.0f);
        }
    }
}
