/*
 * One row of the Master Cup ranking list, reused as the list scrolls. ScrollCellIndex receives the
 * row index and resets the medals and backgrounds left from the row's previous use. It then either
 * draws a placeholder for a row past the real entries or fills the row from GetRankingInfo through
 * SetRankingList. The profile picture is downloaded by a coroutine into playerTexture, and
 * SetPlayerImage() applies whatever that field holds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BaseFrame;
using CommonParams;
using DorteTor.Data;

namespace DorteTor
{
    public class MasterCupListUnit : MonoBehaviour
    {
        [SerializeField]
        private Text RankingText;
        
        [SerializeField]
        private RawImage ProfileImg;
        
        [SerializeField]
        private RawImage ConturyImg;

        [SerializeField]
        private Text LevelText;

        [SerializeField]
        private Text NickNameText;

        [SerializeField]
        private RawImage GradeImg;

        [SerializeField]
        private Text GradeText;

        [SerializeField]
        private Text RankSroreText;

        [SerializeField]
        private Text ScoreUnitText;

        [SerializeField]
        private TopRankGroup _rankObjs;

        [SerializeField]
        private GameObject _emptyImgObj;

        [SerializeField]
        private GameObject _bg1;

        [SerializeField]
        private GameObject _bg2;

        [Serializable]
        private class TopRankGroup
        {
            public GameObject ParentObj;
            public GameObject Rank_1_Obj;
            public GameObject Rank_2_Obj;
            public GameObject Rank_3_Obj;
        }

        private MasterCupViewModel _masterCupVm;

        /// <summary>
        /// Last downloaded profile picture for this row, or null when there is none or the download
        /// failed.
        /// </summary>
        private Texture2D playerTexture;

        /// <summary>
        /// Bumped whenever the row's picture is released, so a download started for an earlier
        /// use of the row can tell that its result is no longer wanted.
        /// </summary>
        private int imageRequestId;

        /// <summary>
        /// Resetting first matters because the row may have shown a medal or the other background
        /// for its previous index.
        /// </summary>
        public void ScrollCellIndex(int index)
        {
            SetTopRankObjs();
            SetBg();
            // _masterCupVm must be set here before SetRankingList runs, since that method reads
            // the selected cup type from it.
            _masterCupVm = GameIoc.MasterCupViewModel;
            var _count = _masterCupVm.GetMasterCupRankingChartCount();
            var _emptyCount = BF_Define.SHOW_RANKING_LIST_COUNT - _count;
            
            // Odd rows use _bg2 and even rows use _bg1, which gives alternating stripes.
            if(index % 2 == 1)
                _bg2.SetActive(true);
            else
                _bg1.SetActive(true);

            // The list is always SHOW_RANKING_LIST_COUNT rows long. If that count were 50 with 30
            // entries, _emptyCount would be 20 and rows 30 to 49 would become placeholders. With
            // no empty rows, every index is filled from data.
            if(0 < _emptyCount)
            {
                if(_count <= index)
                {
                    this._emptyImgObj.SetActive(true);
                    // Placeholder rows still carry the rank they stand for. Rows 0 to 2, reachable
                    // only with fewer than three entries, get the medals. Later rows show index +
                    // 1, so row 7 reads 8.
                    if(index == 0 || index == 1 || index == 2)
                    {
                        this.RankingText.text = string.Empty;

                        this._rankObjs.ParentObj.SetActive(true);
                
                        switch(index)
                        {
                            case 0:
                                this._rankObjs.Rank_1_Obj.SetActive(true);
                                break;
                            case 1:
                                this._rankObjs.Rank_2_Obj.SetActive(true);
                                break;
                            case 2:
                                this._rankObjs.Rank_3_Obj.SetActive(true);
                                break;
                            default:
                                this._rankObjs.Rank_3_Obj.SetActive(false);
                                this._rankObjs.Rank_3_Obj.SetActive(false);
                                this._rankObjs.Rank_3_Obj.SetActive(false);
                                break;
                        }
                    }
                    else
                    {
                        this.RankingText.text = (index + 1).ToString();
                    }
                    // Clears the picture and every data field, since the reused row may still hold
                    // another player's values.
                    ReleasePlayerTexture();
                    SetPlayerImage();
                    this.ConturyImg.gameObject.SetActive(false);
                    this.LevelText.text = string.Empty;
                    this.NickNameText.text = string.Empty;
                    this.GradeImg.gameObject.SetActive(false);
                    this.GradeText.text = string.Empty;
                    this.RankSroreText.text = string.Empty;
                    this.ScoreUnitText.text = string.Empty;
                }
                else
                {
                    SetRankingList(index);
                }
            }
            else
            {
                SetRankingList(index);
            }
        }

        private void SetRankingList(int index)
        {
            // Hides the empty marker that a placeholder use may have left on.
            this._emptyImgObj.SetActive(false);
            var data = GameIoc.MasterCupViewModel.GetRankingInfo(index);

            // Ranks 1 to 3 show a medal with no number, -1 shows dashes, and every other value,
            // including 0, is printed as it is.
            if(1 <= data.Rank && data.Rank <= 3)
            {
                this.RankingText.text = string.Empty;

                this._rankObjs.ParentObj.SetActive(true);
                
                switch(data.Rank)
                {
                    case 1:
                        this._rankObjs.Rank_1_Obj.SetActive(true);
                        break;
                    case 2:
                        this._rankObjs.Rank_2_Obj.SetActive(true);
                        break;
                    case 3:
                        this._rankObjs.Rank_3_Obj.SetActive(true);
                        break;
                    default:
                        this._rankObjs.Rank_3_Obj.SetActive(false);
                        this._rankObjs.Rank_3_Obj.SetActive(false);
                        this._rankObjs.Rank_3_Obj.SetActive(false);
                        break;
                }
            }
            else if(data.Rank == -1)
            {
                this.RankingText.text = "- - - -";
            }
            else
            {
                this.RankingText.text = data.Rank.ToString();
            }
            
            SetPlayerImage(data.pf_img);
            this.ConturyImg.texture = BF_App.Instance.GetTextureIconFlag(data.coutryMark);
            // Turns the flag and, further down, the grade image back on, since the placeholder
            // branch turns them off.
            this.ConturyImg.gameObject.SetActive(true);

            this.LevelText.text = "Lv " + data.UserLevel;
            this.NickNameText.text = data.UserNickname;

            // Same grade lookup as the ranking popup: the last table entry in enumeration order
            // whose UsergradeLv is not above the user's grade sets gradeIndex, or it stays 0 if
            // none match.
            var gradeIndex = 0;
            var userGradeMatches = TableData.Instance.GetUserGradeModelMatchRaw();
            foreach(var userGradeMatch in userGradeMatches)
            {
                if(userGradeMatch.Value.UsergradeLv <= data.UserGrade)
                    gradeIndex = userGradeMatch.Value.Index;
            }

            var viewModel = GameIoc.ViewModel.GetInstance<MyProfileViewModel>();
            this.GradeImg.texture = MyProfileViewModel.GetGradeTextThumbnail(gradeIndex);
            this.GradeImg.gameObject.SetActive(true);

            var userGradeLevelData = tb_UserGradeLevel.Manager.GetItemByGradeLevel(data.UserGrade);
            this.GradeText.text = userGradeLevelData.GetUserGradeNumber();

            var masterCupType = _masterCupVm.SelectMstCupType;
            var score = data.UserScore;
            // Formats the score by cup type. UFF uses thousand separators. BIG_FISH reads
            // hundredths (12345 becomes 123.45), with CM or YD by the unit setting. TIME_ATTACK
            // reads milliseconds (83456 becomes minutes 1, seconds 23.46) and uses the localized
            // result pattern.
            switch(masterCupType)
            {
                case BF_Enum.eMasterCupType.UFF:
                    this.RankSroreText.text = BF_Util.GetThousandCommaText(score);
                    this.ScoreUnitText.text = string.Empty;
                    break;
                case BF_Enum.eMasterCupType.BIG_FISH:
                    this.RankSroreText.text = (score * 0.01f).ToString();
                    if(BF_DataManager.Instance.distanceUnitType == BF_Enum.eUnitType.meter)
                    {
                        this.ScoreUnitText.text = BF_Enum.eUnitType.cm.ToString().ToUpper();
                    }
                    else if(BF_DataManager.Instance.distanceUnitType == BF_Enum.eUnitType.ft)
                    {
                        this.ScoreUnitText.text = BF_Enum.eUnitType.yd.ToString().ToUpper();
                    }
                    break;
                case BF_Enum.eMasterCupType.TIME_ATTACK:
                    var ts = TimeSpan.FromMilliseconds(score);
                    var mileSec = ts.Milliseconds * 0.001f;
                    var secText = string.Format("{0:F2}", ts.Seconds + mileSec);
                    this.RankSroreText.text = string.Format(BF_Localization.Instance.GetText("MasterCup_ResultTime", eTextCategory.MasterCup), ts.Minutes, secText);
                    this.ScoreUnitText.text = string.Empty;
                    break;
            }
        }

        private void SetTopRankObjs()
        {
            this._rankObjs.ParentObj.SetActive(false);
            this._rankObjs.Rank_1_Obj.SetActive(false);
            this._rankObjs.Rank_2_Obj.SetActive(false);
            this._rankObjs.Rank_3_Obj.SetActive(false);
        }

        private void ReleasePlayerTexture()
        {
            this.imageRequestId++;
            if(this.playerTexture != null)
                Destroy(this.playerTexture);
            this.playerTexture = null;
        }

        private void OnDestroy()
        {
            ReleasePlayerTexture();
        }

        private void SetBg()
        {
            this._bg1.SetActive(false);
            this._bg2.SetActive(false);
        }

        /// <summary>
        /// Clears the previous picture first. An empty URL makes the image transparent at once;
        /// otherwise the download coroutine applies the result when it finishes.
        /// </summary>
        private void SetPlayerImage(string _imageUrl)
        {
            ReleasePlayerTexture();
            if(string.IsNullOrEmpty(_imageUrl))
            {
                SetPlayerImage();
            }
            else
            {
                ProfileImg.color = Color.clear;
                StartCoroutine(GetTexture(_imageUrl));
            }
        }

        private System.Collections.IEnumerator GetTexture(string _url)
        {
            var requestId = this.imageRequestId;
            var www = UnityEngine.Networking.UnityWebRequestTexture.GetTexture(_url);
    		yield return www.SendWebRequest();

            // On a network or HTTP error playerTexture stays null, so the image ends up
            // transparent.
            if (www.isNetworkError || www.isHttpError) 
            {
            }
            else if (requestId != this.imageRequestId)
            {
                Destroy(UnityEngine.Networking.DownloadHandlerTexture.GetContent(www));
            }
            else 
            {
                this.playerTexture = UnityEngine.Networking.DownloadHandlerTexture.GetContent(www);
            }

            // The request is disposed whether or not it succeeded, before the texture is applied.
            www.DisposeSafe();
            www = null;
            SetPlayerImage();
        }

        /// <summary>
        /// A missing texture makes the image transparent rather than clearing it, so any earlier
        /// texture stays assigned but invisible.
        /// </summary>
        private void SetPlayerImage()
        {
            if(this.playerTexture == null)
            {
                ProfileImg.color = Color.clear;
            }
            else
            {
                ProfileImg.texture = playerTexture;
                ProfileImg.color = Color.white;
            }
        }
    }
}
