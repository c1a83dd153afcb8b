/*
 * Shows a collected fish's details: rarity, image, boss and predator flags, the player's best
 * length, the world record holder and the stages where it lives. Show reads the fish from the
 * parameters and fills the view through SetFish. It then calls CheckShortCut, which relies on the
 * record data SetFish loaded to find the first stage holding the fish. The shortcut button is
 * enabled only when such a stage exists and the player's tier reaches its TierMatch. When
 * connected, pressing it requests stage data, stores the found list index and moves to the lobby's
 * map selection page.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor.Data;
using DorteTor.Service;
using DorteTor.Service.Param;

namespace DorteTor
{
	public class FishInfomationViewController : PopupViewController
	{
		[SerializeField]
		private Text _titleText;
		[SerializeField]
		private RatingViewController _ratingVc;
		[SerializeField]
		private AtlasImage _fishImage;
		[SerializeField]
		private GameObject _bossFlag;
		[SerializeField]
		private GameObject _predatorFlag;
		[SerializeField]
		private Text _fishNameText;
		[SerializeField]
		private Text _worldRecordText;
		[SerializeField]
		private RawImage _worldRankerCountryImage;
		[SerializeField]
		private Text _worldRankerNickNameText;
		[SerializeField]
		private Text _myRecordText;
		[SerializeField]
		private Text _habitatText;
		[SerializeField]
		private Button _blindCloseButton;
		[SerializeField]
		private Button _closeButton;
		[SerializeField]
		private Button _shortCutButton;

		#region NonSerialized Private Variable
		private CollectionViewModel _collectionViewModel;
		private FishWRPInfo fishWRData;
		private tb_Stage tbStage;
		private int tempShortCutSelectMapListIndex;
		#endregion NonSerialized Private Variable

		#region Unity Inherit
		private void Start()
		{
			_blindCloseButton.onClick.AddListener(OnClickClose);
			_closeButton.onClick.AddListener(OnClickClose);
			_shortCutButton.onClick.AddListener(OnClickShortCut);
		}
		#endregion Unity Inherit

		#region Public Function
		public override void Show(Parameters parameters)
		{
			base.Show(parameters);

			_collectionViewModel = GameIoc.ViewModel.GetInstance<CollectionViewModel>();

			// SetFish reads fish.Index at once, so the fish parameter is required even though null
			// is the default here.
			tb_Fish fish = parameters.GetValueOrDefault<tb_Fish>("fish", null, true);
			SetFish(fish);
			CheckShortCut();
		}
		#endregion Public Function

		#region Private Function
		private void OnClickClose()
		{
			FlowNavigationHelper.Pop(this);
		}

		private void OnClickShortCut()
		{
			// While offline, the shortcut does nothing.
			if (BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer() == true)
			{
				StageSelectService service = StageSelectService.Spawn();
				service.Request(true).OnSuccess(delegate (StageSelectService.ResponseContext res)
				{
					// The index is stored only on success, so a failed request leaves the previous
					// selection in place.
					BF_Singleton<BF_DataManager>.Instance.shortCutSelectMapListIndex = tempShortCutSelectMapListIndex;
					BF_Singleton<BF_DataManager>.Instance.playerData.UpdateStageExtra(res);

					Parameters parameters = FlowNavigationHelper.SpawnParam();
					parameters["sub_page"] = ePageUi.SelectMap_Ui;
					FlowNavigationHelper.ChangeScene(eScene.Lobby, parameters);
				});
			}
		}

		private void CheckShortCut()
		{
			tempShortCutSelectMapListIndex = 0;
			tbStage = null;

			List<tb_Stage> stageList = TableData.Instance.GetStageToList();
			bool isFound = false;

			// The scan starts at index 1, which skips the first stage row. The stored index is the
			// row position, so a fish first found in stageList[3] stores 3.
			for (int i = 1; i < stageList.Count && isFound == false; i++)
			{
				for (int j = 0; j < stageList[i].FishIndex.Length; j++)
				{
					if (fishWRData.fish_idx == stageList[i].FishIndex[j])
					{
						tbStage = stageList[i];
						tempShortCutSelectMapListIndex = i;
						isFound = true;
						// break leaves only the inner loop; isFound stops the outer one, so the
						// first matching stage wins.
						break;
					}
				}
			}

			int playerTier = BF_Singleton<BF_DataManager>.Instance.playerData.tier;
			_shortCutButton.interactable = tbStage != null && tbStage.TierMatch <= playerTier;
		}

		private void SetFish(tb_Fish fish)
		{
			_titleText.text = string.Empty;

			fishWRData = _collectionViewModel.GetFishInfoWR(fish.Index);

			string unitType = BF_Singleton<BF_DataManager>.Instance.distanceUnitType.ToString();

			// A length of 0 or less counts as never caught: the image is drawn black and the
			// record shows a dash.
			if (0 < fishWRData.player_max_length)
			{
				_fishImage.color = Color.white;
				// F2 keeps two decimals, so a converted length of 12.3 shows as 12.30 followed by
				// the unit name.
				_myRecordText.text = string.Format("{0:F2} {1}", BF_Util.ConvertUnitFishSize(fishWRData.player_max_length), BF_Singleton<BF_DataManager>.Instance.distanceUnitType);
			}
			else
			{
				_fishImage.color = Color.black;
				_myRecordText.text = string.Format("- {0}", BF_Singleton<BF_DataManager>.Instance.distanceUnitType);
			}

			if (fishWRData.world_record == null)
			{
				_worldRankerCountryImage.gameObject.SetActive(false);
				_worldRecordText.text = string.Format("- {0}", BF_Singleton<BF_DataManager>.Instance.distanceUnitType);
				_worldRankerNickNameText.text = "-";
			}
			else
			{
				_worldRankerCountryImage.gameObject.SetActive(true);
				_worldRankerCountryImage.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIconFlag(fishWRData.world_record.lang);
				_worldRecordText.text = string.Format("{0:F2} {1}", BF_Util.ConvertUnitFishSize(fishWRData.world_record.fish_length), BF_Singleton<BF_DataManager>.Instance.distanceUnitType);
				_worldRankerNickNameText.text = fishWRData.world_record.nickname;
			}

			// Habitats are the names of every stage after the first whose fish list holds this
			// index, joined by spaces; with no match the text is empty.
			string[] habitatNames = tb_Stage.Objects
				.Skip(1)
				.Where(stage => stage.FishIndex.Contains(fish.Index))
				.Select(stage => TableExtension.GetName(stage))
				.ToArray();
			_habitatText.text = string.Join(" ", habitatNames);

			// Rarity sets how many check images are lit.
			_ratingVc.SetCheck(fish.Rarity);
			_fishNameText.text = TableExtension.GetName(fish);
			_bossFlag.SetActive(TableExtension.IsBoss(fish));
			_predatorFlag.SetActive(TableExtension.IsPredator(fish));
			_fishImage.spriteName = fish.Code;
		}
		#endregion Private Function
	}
}
