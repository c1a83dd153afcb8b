/*
 * Stores the player's nickname, level, experience and partner progress. Level and experience live
 * in protected UniRx properties that derived classes write, while other code sees them only
 * through cached read-only views it can subscribe to.
 */
using UnityEngine;
using UniRx;
using BaseFrame;

public class IUserData
{
    public string nickName = string.Empty;           //유저 닉네임
    /// <summary>
    /// Level starts at 1, while both experience values start at 0.
    /// </summary>
    protected readonly IntReactiveProperty _playerLevel = new IntReactiveProperty(1);

    protected readonly IntReactiveProperty _playerExp = new IntReactiveProperty(0);

    protected readonly IntReactiveProperty _playerMaxExp = new IntReactiveProperty(0);

    private ReadOnlyReactiveProperty<int> _playerLevelReadOnly;
    private ReadOnlyReactiveProperty<int> _playerExpReadOnly;
    private ReadOnlyReactiveProperty<int> _playerMaxExpReadOnly;

    public int totalPlayerExp;        //전체 플레이어 경험치 합계
    public bool isPlayerMaxLevelMaxExp;     //현재 레벨이 맥스 레벨일 때 max 경험치에 도달했는지

    public string partnerName = "partner";

    public int partnerLevel;          //동료레벨
    public int partnerExp;            //동료 경험치
    public int maxPartnerExp;
    public bool isPartnerMaxLevel;
    public int fishPointForLength;   //물고기체장 기준값

    public ReadOnlyReactiveProperty<int> PlayerLevel
    {
        get
        {
            // The first read wraps the property in a read-only view. Later reads return the same
            // instance.
            return _playerLevelReadOnly ?? (_playerLevelReadOnly = _playerLevel.ToReadOnlyReactiveProperty());
        }
    }

    public ReadOnlyReactiveProperty<int> PlayerExp
    {
        get
        {
            // Same cached wrapper as PlayerLevel, so every reader subscribes to one shared view.
            return _playerExpReadOnly ?? (_playerExpReadOnly = _playerExp.ToReadOnlyReactiveProperty());
        }
    }
    public ReadOnlyReactiveProperty<int> PlayerMaxExp
    {
        get
        {
            return _playerMaxExpReadOnly ?? (_playerMaxExpReadOnly = _playerMaxExp.ToReadOnlyReactiveProperty());
        }
    }

    /// <summary>
    /// Called with no argument, it sets the name to guest.
    /// </summary>
    public void SetUserNickName(string _nickName="guest")
    {
        nickName = _nickName;
    }

    public bool IsEmptyNickName()
    {
        // Only the exact empty string counts; a name made of spaces is not empty.
        if (nickName.Equals(string.Empty))
            return true;

        return false;
    }
}
