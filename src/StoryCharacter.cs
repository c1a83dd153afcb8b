/*
 * Shows a story or tutorial character: each SetData variant stores which character to draw, then
 * sets its face texture and plays an animator state. SetFace reads npcId, so a setter must run
 * before it.
 */
using BaseFrame;
using DorteTor.Data;

using UnityEngine;
using UnityEngine.UI;

public class StoryCharacter : MonoBehaviour
{
    [SerializeField] private RawImage imageBase;
    [SerializeField] private RawImage imageFace;
    private Animator animator;

    // The character who guides the tutorials (a partner index).
    public const int TUTORIAL_NPC_ID = 70001;

    private int npcId;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void SetData(int _nowPos, eMissionStoryActivePos _activePos, int _npcId, int _faceId, string _aniName)
    {
        // Only Left or Right can raise the speaker; when the current position matches, its parent
        // moves to last sibling so it draws above the others.
        if (_activePos == eMissionStoryActivePos.Left || _activePos == eMissionStoryActivePos.Right)
        {
            if (_nowPos == (int)_activePos)
            {
                transform.parent.SetAsLastSibling();
            }
        }

        // npcId is stored first because SetFace looks up the face texture by it.
        npcId = _npcId;

        this.SetFace(_faceId);
        this.PlayAni(_aniName);
    }

    public void SetDataForTutorial(int _faceId, string _aniName)
    {
        npcId = TUTORIAL_NPC_ID;

        this.SetFace(_faceId);
        this.PlayAni(_aniName);
    }

    public void SetDataForPartnerLevelUpNoti(int _partnerIndex, int _faceId, string _aniName)
    {
        npcId = _partnerIndex;

        this.SetFace(_faceId);
        this.PlayAni(_aniName);
    }


    public void SetFace(int _faceId)
    {
        // Face id 0 hides the face layer, but the texture is still looked up.
        imageFace.gameObject.SetActive(_faceId != 0);
        imageFace.texture = BF_App.Instance.GetTextureStoryCharacterFace(npcId, _faceId);
    }

    public void PlayAni(string _aniName)
    {
        animator.Play(_aniName);
    }

    /// <summary>
    /// 캐릭터 풀로 보내기
    /// </summary>
    public void DespawnNpc()
    {        
        BF_PoolManager.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Story, transform);
    }

}
