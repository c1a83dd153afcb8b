/*
 * Shows or hides a speech box, marks which side is speaking, and plays its animation.
 */
using BaseFrame;
using UnityEngine;

public class StoryTalkBox : MonoBehaviour
{
    [SerializeField] private GameObject[] talkMark;
    [SerializeField] private Animator animator;

    private void Awake()
    {
        // The serialized animator is replaced here by this object's own Animator, so the inspector
        // reference is not used.
        animator = GetComponent<Animator>();
    }

    public void SetActive(bool _isActive)
    {
        gameObject.SetActive(_isActive);
    }

    public void SetData(bool _isActive, string _aniName, eMissionStoryActivePos _activePos)
    {
        this.SetActive(_isActive);

        if (_isActive)
        {
            // Both marks are cleared first so an earlier speaker's mark never stays; Left shows
            // the first, Right the second, All both, any other position none. At least two marks
            // are needed.
            talkMark[0].SetActive(false);
            talkMark[1].SetActive(false);

            if (_activePos == eMissionStoryActivePos.Left)
            {
                talkMark[0].SetActive(true);
            }
            else if (_activePos == eMissionStoryActivePos.Right)
            {
                talkMark[1].SetActive(true);
            }
            else if (_activePos == eMissionStoryActivePos.All)
            {
                talkMark[0].SetActive(true);
                talkMark[1].SetActive(true);
            }

            this.PlayAni(_aniName);
        }
    }

    public void PlayAni(string _aniName)
    {
        animator.Play(_aniName);
    }
}
