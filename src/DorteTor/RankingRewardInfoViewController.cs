/*
 * Three ranking screens fed by the shared ranking view model. Ranking_PopupRewardInfo is a popup
 * whose loop scroll list is sized to the reward chart count. Each of its cells, a
 * RankingRewardInfoViewController, is filled through ScrollCellIndex with one reward tier: its
 * rank band, the player's upcoming-reward marker and one slot per reward item. RankingListItem
 * fills a ranking row the same way from a ranking entry, shows placeholder rows when there are
 * fewer entries than the list displays, and downloads the profile picture. Cells are reused, so
 * each fill first hides everything it may turn on.
 */
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using System;
using System.Collections;
using System.Collections.Generic;

namespace DorteTor {
  public class Ranking_PopupRewardInfo : ViewController {
    [SerializeField]
    private LoopVerticalScrollRect _scrollRect;
    [SerializeField]
    private Button _closeBtn;
    [SerializeField]
    private Button _blindBtn;

    private RankingViewModel _rankingVm;

    private void Awake() {
      _closeBtn.onClick.AddListener(ButtonClose);
      _blindBtn.onClick.AddListener(ButtonBlind);
    }

    public override void Show(Parameters parameters) {
      base.Show(parameters);
      Init();
    }

    private void Init() {
      _rankingVm = GameIoc.RankingViewModel;
      SetRankingChartCreateObjects();
    }

    /// <summary>
    /// Clears the existing cells before setting the count, so every visible cell is refilled from
    /// the current chart.
    /// </summary>
    private void SetRankingChartCreateObjects() {
      _scrollRect.ClearCells();
      _scrollRect.totalCount = _rankingVm.GetRankingRewardChartCount();
    }

    public void ButtonClose() {
      BF_Singleton < BF_Sound >.Instance.PlayUiButtonSound();
      FlowNavigationHelper.Pop(this);
    }

    /// <summary>
    /// The dimmed background closes the popup the same way as the close button.
    /// </summary>
    public void ButtonBlind() {
      BF_Singleton < BF_Sound >.Instance.PlayUiButtonSound();
      FlowNavigationHelper.Pop(this);
    }

    /// <summary>
    /// The back key also closes through ButtonClose, after the base handling runs.
    /// </summary>
    public override void OnBackKey() {
      base.OnBackKey();
      ButtonClose();
    }
  }
}


/// <summary>
/// One row of the reward tier list. It keeps the tier it last showed so the reward slot buttons can
/// open item info for it.
/// </summary>
public class RankingRewardInfoViewController : MonoBehaviour {
  [SerializeField] private RewardInfo[] _rewardInfo;
  [SerializeField] private TopRankGroup _topRankGroup;
  [SerializeField] private GameObject   _willRecieveObj;
  [SerializeField] private Text         _rankText;
  private RankingViewModel _rankingVm;
  [SerializeField] private GameObject _bg1;
  [SerializeField] private GameObject _bg2;
  // A master cup's chart row reads the cup's chart (MasterCup_PopupRankRewardInfo) and marks no tier.
  [SerializeField] private bool _masterCup;
  private RankingRewardDesc _rankingRewardDesc;

  /// <summary>
  /// Resets slots, medals and backgrounds before showing this index's tier, since the row may have
  /// shown another tier before. Odd rows use the second background: index 3 shows _bg2 and index 4
  /// shows _bg1. A tier whose single rank is 1, 2 or 3 gets a medal and empty text; any other tier
  /// gets text chosen by its chart type.
  /// </summary>
  public void ScrollCellIndex(int index) {
    InitializeRewardList();
    InitTopRankObjs();
    SetBg();
    _rankingVm = GameIoc.RankingViewModel;
    _rankingRewardDesc = _masterCup ? GameIoc.MasterCupViewModel.GetMasterCupRankingRewardChart(index)
                                    : _rankingVm.GetRankingRewardChart(index);
    int recieveIndex = _masterCup ? 0 : _rankingVm.GetWiilRecieveRewardIndex();
    if (index % 2 == 1) {
      _bg2.SetActive(true);
    } else {
      _bg1.SetActive(true);
    }
    // Marks the tier whose reward index matches the one the view model says the player will
    // receive.
    if (_rankingRewardDesc.RankingRewardIdx == recieveIndex) {
      _willRecieveObj.SetActive(true);
    } else {
      _willRecieveObj.SetActive(false);
    }
    // Min 2 and Max 2 take this branch and show Rank_2_Obj; Min 1 and Max 10 fall through to the
    // text branch.
    if (_rankingRewardDesc.MaxValue == _rankingRewardDesc.MinValue &&
        (_rankingRewardDesc.MinValue == 1 || _rankingRewardDesc.MinValue == 2 ||
         _rankingRewardDesc.MinValue == 3)) {
      _rankText.text = string.Empty;
      _topRankGroup.ParentObj.SetActive(true);
      switch (_rankingRewardDesc.MinValue) {
        case 1:  _topRankGroup.Rank_1_Obj.SetActive(true); break;

        case 2:  _topRankGroup.Rank_2_Obj.SetActive(true); break;

        case 3:  _topRankGroup.Rank_3_Obj.SetActive(true); break;

        default: {
          _topRankGroup.Rank_1_Obj.SetActive(false);
          _topRankGroup.Rank_2_Obj.SetActive(false);
          _topRankGroup.Rank_3_Obj.SetActive(false);
          break;
        }
      }
    } else {
      // Every chart type formats MaxValue alone, and None and FixedValue_FixedValue share the same
      // text key.
      switch (_rankingRewardDesc.RankRewardChartType) {
        case RankRewardChartType.None:
          _rankText.text =
            string.Format(BF_Singleton < BF_Localization >.Instance.GetText(
                            "Ranking_List_1", eTextCategory.Ranking),
                          _rankingRewardDesc.MaxValue);

          break;

        case RankRewardChartType.FixedValue_FixedValue:
          _rankText.text =
            string.Format(BF_Singleton < BF_Localization >.Instance.GetText(
                            "Ranking_List_1", eTextCategory.Ranking),
                          _rankingRewardDesc.MaxValue);
          break;

        case RankRewardChartType.PercentValue_PercentValue:
          _rankText.text =
            string.Format(BF_Singleton < BF_Localization >.Instance.GetText(
                            "Ranking_List_2", eTextCategory.Ranking),
                          _rankingRewardDesc.MaxValue);
          break;

        case RankRewardChartType.FixedValue_PercentValue:
          _rankText.text =
            string.Format(BF_Singleton < BF_Localization >.Instance.GetText(
                            "Ranking_List_3", eTextCategory.Ranking),
                          _rankingRewardDesc.MaxValue);
          break;

        case RankRewardChartType.PercentValue_FixedValue:
          _rankText.text =
            string.Format(BF_Singleton < BF_Localization >.Instance.GetText(
                            "Ranking_List_4", eTextCategory.Ranking),
                          _rankingRewardDesc.MaxValue);
          break;

        default:
          break;
      }
    }
    // Slot i shows RewardIndex[i] with RewardCount[i], and zero entries stay hidden from
    // InitializeRewardList. For example, RewardIndex {0, 7} leaves slot 0 hidden and shows slot 1.
    // RewardIndex must be no longer than _rewardInfo, and RewardCount at least as long as
    // RewardIndex.
    for (int i = 0; i < _rankingRewardDesc.RewardIndex.Length; i++) {
      if (_rankingRewardDesc.RewardIndex[i] == 0) {
        continue;
      }
      _rewardInfo[i].ParentObj.SetActive(true);
      _rewardInfo[i].Image.spriteName =
        ResourceHelper.ItemSpriteName(_rankingRewardDesc.RewardIndex[i]);
      _rewardInfo[i].Count.text = "x" + _rankingRewardDesc.RewardCount[i];
    }
  }

  public void InitializeRewardList() {
    for (int i = 0; i < _rewardInfo.Length; i++) {
      _rewardInfo[i].ParentObj.SetActive(false);
    }
  }

  /// <summary>
  /// index is the reward slot. The popup opens only when that slot's RewardType is nonzero, and it
  /// shows the item at the same slot of RewardIndex. A prior ScrollCellIndex must have set the
  /// tier.
  /// </summary>
  public void ButtonRewardItemInfoPopup(int index) {
    if (_rankingRewardDesc.RewardType[index] != 0) {
      Popup_CommonItemInfo popup_itemInfo =
        FlowNavigationHelper.PushPopup < Popup_CommonItemInfo >(ePopupUi.Popup_CommonItemInfo);

      int rewardIndex = _rankingRewardDesc.RewardIndex[index];
      popup_itemInfo.Open(rewardIndex, eCommonItemInfo_ButtonType.Normal);
    }
  }

  [Serializable]
  public class RewardInfo {
    public GameObject ParentObj;
    public AtlasImage Image;
    public Text       Count;
  }

  [Serializable]
  private class TopRankGroup {
    public GameObject ParentObj;
    public GameObject Rank_1_Obj;
    public GameObject Rank_2_Obj;
    public GameObject Rank_3_Obj;
  }

  /// <summary>
  /// Hides the medal group and every medal; ScrollCellIndex turns on at most one of them.
  /// </summary>
  private void InitTopRankObjs() {
    _topRankGroup.ParentObj.SetActive(false);
    _topRankGroup.Rank_1_Obj.SetActive(false);
    _topRankGroup.Rank_2_Obj.SetActive(false);
    _topRankGroup.Rank_3_Obj.SetActive(false);
  }
  private void SetBg() {
    _bg1.SetActive(false);
    _bg2.SetActive(false);
  }
}


namespace DorteTor {
  /// <summary>
  /// One row of the ranking list, filled by index from the ranking view model.
  /// </summary>
  public class RankingListItem : MonoBehaviour {
    [SerializeField] private Text         RankingText;
    [SerializeField] private RawImage     ProfileImg;
    [SerializeField] private RawImage     ConturyImg;
    [SerializeField] private Text         LevelText;
    [SerializeField] private Text         NickNameText;
    [SerializeField] private RawImage     GradeImg;
    [SerializeField] private Text         GradeText;
    [SerializeField] private Text         RankSroreText;
    [SerializeField] private TopRankGroup _rankObjs;
    [SerializeField] private GameObject   _emptyImgObj;
    [SerializeField] private GameObject   _bg1;
    [SerializeField] private GameObject   _bg2;

    private RankingViewModel _rankingVm;

    private Texture2D playerTexture;

    private string _currentImageUrl;

    /// <summary>
    /// Rows past the last real entry become placeholders only when the view model holds fewer
    /// entries than BF_Define.SHOW_RANKING_LIST_COUNT. With 3 entries, rows 0 to 2 show data and
    /// row 4 shows rank 5 with empty fields. With no entries at all, rows 0 to 2 get medals instead
    /// of numbers.
    /// </summary>
    public void ScrollCellIndex(int index) {
      SetTopRankObjs();
      SetBg();
      _rankingVm = GameIoc.RankingViewModel;
      int count = _rankingVm.GetRankingObjectCount();
      int emptyImgCount = BF_Define.SHOW_RANKING_LIST_COUNT - count;
      if (index % 2 == 1) {
        _bg2.SetActive(true);
      } else {
        _bg1.SetActive(true);
      }
      if (emptyImgCount > 0) {
        if (count <= index) {
          _emptyImgObj.SetActive(true);
          if (index == 0 || index == 1 || index == 2) {
            RankingText.text = string.Empty;
            _rankObjs.ParentObj.SetActive(true);
            switch (index) {
              case 0:  _rankObjs.Rank_1_Obj.SetActive(true); break;

              case 1:  _rankObjs.Rank_2_Obj.SetActive(true); break;

              case 2:  _rankObjs.Rank_3_Obj.SetActive(true); break;

              default: {
                _rankObjs.Rank_3_Obj.SetActive(false);
                _rankObjs.Rank_3_Obj.SetActive(false);
                _rankObjs.Rank_3_Obj.SetActive(false);
                break;
              }
            }
          } else {
            RankingText.text = (index + 1).ToString();
          }
          // Clearing the texture makes SetPlayerImage hide the profile picture with a clear color.
          SetPlayerImage(string.Empty);
          ConturyImg.gameObject.SetActive(false);
          LevelText.text = string.Empty;
          NickNameText.text = string.Empty;
          GradeImg.gameObject.SetActive(false);
          GradeText.text = string.Empty;
          RankSroreText.text = string.Empty;
        } else {
          SetRankingList(index);
        }
      } else {
        SetRankingList(index);
      }
    }

    /// <summary>
    /// Ranks 1 to 3 show a medal, -1 shows "-", and any other rank shows its number.
    /// </summary>
    private void SetRankingList(int index) {
      _emptyImgObj.SetActive(false);
      RankingInfoDesc rankInfo = GameIoc.RankingViewModel.GetRankingInfo(index);
      if (rankInfo.Rank == 1 || rankInfo.Rank == 2 || rankInfo.Rank == 3) {
        RankingText.text = string.Empty;
        _rankObjs.ParentObj.SetActive(true);
        switch (rankInfo.Rank) {
          case 1:  _rankObjs.Rank_1_Obj.SetActive(true); break;

          case 2:  _rankObjs.Rank_2_Obj.SetActive(true); break;

          case 3:  _rankObjs.Rank_3_Obj.SetActive(true); break;

          default: {
            _rankObjs.Rank_3_Obj.SetActive(false);
            _rankObjs.Rank_3_Obj.SetActive(false);
            _rankObjs.Rank_3_Obj.SetActive(false);
            break;
          }
        }
      } else if (rankInfo.Rank == -1) {
        RankingText.text = "-";
      } else {

        RankingText.text = rankInfo.Rank.ToString();
      }
      SetPlayerImage(rankInfo.pf_img);
      ConturyImg.texture =
        BF_Singleton_MonoBehaviour < BF_App >.Instance.GetTextureIconFlag(rankInfo.coutryMark);
      ConturyImg.gameObject.SetActive(true);
      LevelText.text = "Lv " + rankInfo.UserLevel;
      NickNameText.text = rankInfo.UserNickname;
      // Picks the grade index for the thumbnail. It keeps the Index of the last entry, in
      // dictionary enumeration order, whose UsergradeLv does not exceed UserGrade. With thresholds
      // 1, 10 and 20 enumerated in that order and a grade of 15, the entry at 10 wins; if none
      // match, grade stays 0.
      Dictionary < int, tb_UserGradeModelMatch > kk =
        TableData.Instance.GetUserGradeModelMatchRaw();
      int grade = 0;
      foreach (KeyValuePair < int, tb_UserGradeModelMatch > kvp in kk) {
        if (kvp.Value.UsergradeLv <= rankInfo.UserGrade) {
          grade = kvp.Value.Index;
        }
      }
      MyProfileViewModel otherInfo = GameIoc.ViewModel.GetInstance < MyProfileViewModel >();
      GradeImg.texture = MyProfileViewModel.GetGradeTextThumbnail(grade);
      GradeImg.gameObject.SetActive(true);
      tb_UserGradeLevel userGradeRecord =
        tb_UserGradeLevel.Manager.GetItemByGradeLevel(rankInfo.UserGrade);
      // The grade number text comes from the grade level record, not from the thumbnail grade
      // index picked above.
      GradeText.text = TableExtension.GetUserGradeNumber(userGradeRecord);
      RankSroreText.text = BF_Util.GetThousandCommaText(rankInfo.UserScore);
    }

    [Serializable]
    private class TopRankGroup {
      public GameObject ParentObj;
      public GameObject Rank_1_Obj;
      public GameObject Rank_2_Obj;
      public GameObject Rank_3_Obj;
    }

    private void SetTopRankObjs() {
      _rankObjs.ParentObj.SetActive(false);
      _rankObjs.Rank_1_Obj.SetActive(false);
      _rankObjs.Rank_2_Obj.SetActive(false);
      _rankObjs.Rank_3_Obj.SetActive(false);
    }

    private void SetBg() {
      _bg1.SetActive(false);
      _bg2.SetActive(false);
    }

    /// <summary>
    /// Clears any earlier texture first, so a reused row shows no picture until the download ends;
    /// an empty URL hides the picture at once.
    /// </summary>
    private void SetPlayerImage(string _imageUrl) {
      _currentImageUrl = _imageUrl;
      if (playerTexture != null) {
        Destroy(playerTexture);
      }
      playerTexture = null;
      ProfileImg.color = Color.clear;
      if (string.IsNullOrEmpty(_imageUrl)) {
        SetPlayerImage();
      } else {
        StartCoroutine(GetTexture(_imageUrl));
      }
    }

    /// <summary>
    /// Downloads the texture. On a network or HTTP error the request is disposed and the picture
    /// stays hidden; on success the texture is kept and shown.
    /// </summary>
    private IEnumerator GetTexture(string _url) {
      var www = UnityEngine.Networking.UnityWebRequestTexture.GetTexture(_url);
      yield return www.SendWebRequest();
      if (www.isNetworkError || www.isHttpError) {
        www.DisposeSafe();
        www = null;
        SetPlayerImage();
        yield break;
      }
      Texture2D loadedTexture =
        ((UnityEngine.Networking.DownloadHandlerTexture)www.downloadHandler).texture;
      www.DisposeSafe();
      www = null;
      if (_url != _currentImageUrl) {
        if (loadedTexture != null) {
          Destroy(loadedTexture);
        }
        yield break;
      }
      if (playerTexture != null && playerTexture != loadedTexture) {
        Destroy(playerTexture);
      }
      playerTexture = loadedTexture;
      SetPlayerImage();
    }

    private void OnDestroy() {
      if (playerTexture != null) {
        Destroy(playerTexture);
      }
      playerTexture = null;
    }

    /// <summary>
    /// Hides the picture with a clear tint rather than by deactivating it, and shows a loaded
    /// texture untinted in white.
    /// </summary>
    private void SetPlayerImage() {
      if (playerTexture == null) {
        ProfileImg.color = Color.clear;
      } else {
        ProfileImg.texture = playerTexture;
        ProfileImg.color = Color.white;
      }
    }
  }
}
