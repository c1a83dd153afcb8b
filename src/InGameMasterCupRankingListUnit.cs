/*
 * Draws one row of the master cup ranking: rank, nickname and a record formatted for the current
 * cup type. A null record shows dashes in white, and the row matching the player's own nickname is
 * tinted with myRecordColor.
 */
using BaseFrame;
using DorteTor;
using System;
using UnityEngine;
using UnityEngine.UI;
using DorteTor.Service.Param;

public class InGameMasterCupRankingListUnit : MonoBehaviour
{
    [SerializeField]
    private FF_InGame_MasterCupRankingInfo masterCupRankingInfoUi;
    [SerializeField]
    private Text textRanking;
    [SerializeField]
    private Text textNickName;
    [SerializeField]
    private Text textRecord;
    [SerializeField]
    private Color myRecordColor;

    public void SetActive(bool _isActive)
    {
        gameObject.SetActive(_isActive);
    }

    /// <summary>
    /// A null record fills every field with "-" and resets all three colours to white before
    /// returning.
    /// </summary>
    public void SetData(Ranking _record)
    {
        Color color = Color.white;
        if (_record == null)
        {
            this.textRanking.text = "-";
            this.textNickName.text = "-";
            this.textRecord.text = "-";
            this.textRanking.color = color;
            this.textNickName.color = color;
            this.textRecord.color = color;
            return;
        }
        this.textRanking.text = _record.rank.ToString();
        this.textNickName.text = _record.nickname;
        string val = string.Empty;
        string text = string.Empty;
        BF_Enum.eMasterCupType masterCupType = BF_Singleton<BF_DataManager>.Instance.masterCupType;
        // UFF shows the raw score. BIG_FISH treats the score as hundredths, so 12345 becomes
        // 123.45 before unit conversion; it is shown with two decimals plus the unit name.
        // TIME_ATTACK reads milliseconds as mm:ss:fff, so 75250 gives "01:15:250"; minutes wrap at
        // hours. Other types leave the record empty.
        switch (masterCupType)
        {
            case BF_Enum.eMasterCupType.UFF:
                {
                    val = _record.score.ToString();
                    break;
                }
            case BF_Enum.eMasterCupType.BIG_FISH:
                {
                    val = string.Format("{0:F2}", BF_Util.ConvertUnitFishSize(_record.score * 0.01f));
                    text = BF_Singleton<BF_DataManager>.Instance.distanceUnitType.ToString();
                    break;
                }
            case BF_Enum.eMasterCupType.TIME_ATTACK:
                {
                    TimeSpan ts = TimeSpan.FromMilliseconds(_record.score);
                    val = string.Format("{0:D2}:{1:D2}:{2:D3}", ts.Minutes, ts.Seconds, ts.Milliseconds);
                    break;
                }
        }
        this.textRecord.text = string.Format("{0}{1}", val, text);
        // An exact, case-sensitive nickname match marks the player's own row.
        if (string.Equals(BF_Singleton<BF_DataManager>.Instance.playerData.nickName, _record.nickname))
        {
            color = myRecordColor;
        }
        this.textRanking.color = color;
        this.textNickName.color = color;
        this.textRecord.color = color;
    }
}
