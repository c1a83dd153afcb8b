/*
 * Shows a partner-dialogue popup after a partner levels up. The partner's current level picks a
 * row from a level-range table, and that row's story, face and animation values drive a pooled
 * StoryCharacter prefab and a typewriter text effect. Update reveals one character each time the
 * timer passes storyTextSpeedTime, and SetStoryText pulls rich-text tags in whole. OnBtnNext
 * either finishes the typing at once or moves to the next story. With maxStoryCount at 1, that
 * move closes the popup and invokes the did_ok callback.
 */
using BaseFrame;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace BaseFrame
{
    public class Popup_PartnerLevelUpNoti : DorteTor.PopupViewController
    {
        [SerializeField]
        private CanvasGroup canvasGroupNpc;
        [SerializeField]
        private CanvasGroup canvasGroupTalk;
        [SerializeField]
        private Transform characterParent;
        [SerializeField]
        private Text textNpcName;
        [SerializeField]
        private Text textStory;
        [SerializeField]
        private GameObject nextMarkObj;
        /// <summary>
        /// Seconds of unscaled time between typed characters; Update reveals at most one character
        /// per frame.
        /// </summary>
        [SerializeField]
        private float storyTextSpeedTime;

        System.Action m_didOk;

        StoryCharacter storyCharacter;

        DorteTor.Data.tb_Partnerlevelupnoti tbPartnerlevelupnoti;        
        private int storyId;
        string npcAni;
        private int npcId;
        private int npcFaceId;        

        DG.Tweening.Sequence sqMakerAni;
        private float autoProgressWaitTime;

        /// <summary>
        /// Counts the stories already started. SetTextStory increments it, and SetNextStory closes
        /// the popup once it reaches maxStoryCount.
        /// </summary>
        int storyProgressIndex;
        int maxStoryCount;
        private float textWaitTimer;
        private string wholeText;
        private int currentTextIndex;
        private string typeText;
        private bool bSkipTextAni;
        /// <summary>
        /// Gates Update so typing only runs after SetText has prepared wholeText for the current
        /// story.
        /// </summary>
        private bool enableUpdateStoryText;

        private void Awake()
        {
            InitInternalButton();
            InitInternalLabel();
        }

        /// <summary>
        /// The back key behaves like a click: it finishes the typing first, then advances or
        /// closes.
        /// </summary>
        public override void OnBackKey()
        {
            OnBtnNext();
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            // Kept until OnBtnClose. Popup_PartnerLevelUp passes its own did_ok here, so the
            // caller's callback runs only after this dialogue closes.
            m_didOk = parameters.GetValueOrDefault<System.Action>("did_ok");

            // Clears characters left under characterParent by a previous Show before a new one is
            // spawned.
            DespawnNpc();

            PartnerDesc desc = GameIoc.PartnerViewModel.GetSelectedPartner();            
            npcId = desc.PartnerIndex;
            int partnerLevel = desc.Level;

            // Uses the first table row whose Minlevel..Maxlevel range contains the level, so with
            // overlapping ranges the enumeration order decides. For example, level 7 matches a 5–9
            // row.
            tbPartnerlevelupnoti = TableData.Instance.GetPartnerlevelupnotiRaw()
                .ToList()
                .Find(x => x.Value.Minlevel <= partnerLevel && partnerLevel <= x.Value.Maxlevel)
                .Value;
                     
            // Only one story is shown per level-up; the second SetNextStory call closes the popup.
            maxStoryCount = 1;
            storyProgressIndex = 0;

            textStory.text = string.Empty;
            SetNextStory();
            
        }

        private void SetText(string _txt)
        {
            typeText = string.Empty;
            textWaitTimer = 0.0f;
            bSkipTextAni = false;
            currentTextIndex = 0;
            wholeText = CheckStoryText(_txt);
        }

        private string CheckStoryText(string _str)
        {
            // Lets table text mark line breaks with '|', so "Hi|there" is typed as two lines.
            _str = _str.Replace("|", "\n");

            return _str;
        }

        private void SetNextStory()
        {
            // Reached after the last story has been shown, so the next click closes the popup
            // instead of loading more text.
            if (maxStoryCount <= storyProgressIndex)
            {
                OnBtnClose();
                return;
            }

            SetActiveNextMark(false);
            enableUpdateStoryText = false;

            // Kills a running marker tween without completing it, so a stale animation does not
            // carry into the new story.
            if (sqMakerAni != null && DG.Tweening.TweenExtensions.IsActive(sqMakerAni))
            {
                DG.Tweening.TweenExtensions.Kill(sqMakerAni, false);
            }

            storyId = tbPartnerlevelupnoti.StoryId;
            npcAni = tbPartnerlevelupnoti.NpcAni;
            npcFaceId = tbPartnerlevelupnoti.NpcFace;

            SpawnNpc();

            textStory.text = string.Empty;
            textNpcName.gameObject.SetActive(false);

            SetTextStory();
        }

        private void SpawnNpc()
        {
            DespawnNpc();

            string prefabName = "StoryCharacter_" + npcId;
            Transform newCharacter = BF_PoolManager.Instance.SpawnStory(BF_PoolManager.ePoolMgrCategory.Story, prefabName);
            newCharacter.SetParent(characterParent);
            // Offsets the character 180 units right of the parent, with unit scale and no
            // rotation, regardless of the prefab's own transform.
            newCharacter.localPosition = new Vector3(180f, 0f, 0f);
            newCharacter.localScale = Vector3.one;
            newCharacter.localEulerAngles = Vector3.zero;

            storyCharacter = newCharacter.GetComponent<StoryCharacter>();

            storyCharacter.SetDataForPartnerLevelUpNoti(npcId, npcFaceId, npcAni);
        }

        private void DespawnNpc()
        {
            for (int i = 0; i < characterParent.childCount; ++i)
            {
                BF_PoolManager.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Story, characterParent.GetChild(0));
            }
        }

        private void SetTextStory()
        {
            string dialogue = string.Empty;

            // With a storyId of 0 or less, the dialogue stays empty. The first click then sees
            // wholeText as fully shown and closes the popup.
            if (0 < storyId)
            {
                // The name label is hidden when the table's NpcAni value is the string "0".
                textNpcName.gameObject.SetActive(false == string.Equals(npcAni, "0"));
                textNpcName.text = BF_Localization.Instance.GetText( string.Format("PartnerName_{0}", npcId), eTextCategory.Partner);
                dialogue = BF_Localization.Instance.GetText( string.Format("Partner_LevelUp_Dialogue_{0}_{1}", npcId, storyId), eTextCategory.Partner);
            }            

            SetText(dialogue);

            enableUpdateStoryText = true;
            // Incremented here, after the text is set, so the check in SetNextStory counts this
            // story as consumed.
            storyProgressIndex++;
        }

        private void Update()
        {
            if (textStory.gameObject.activeSelf == false)
            {
                return;
            }

            if (enableUpdateStoryText == false)
            {
                return;
            }

            // Unscaled time keeps typing at the same pace when the game's time scale is changed or
            // paused.
            textWaitTimer += Time.unscaledDeltaTime;

            // The timer is not reset on the skip path, so once skipped the whole text appears at
            // the next Update.
            if (storyTextSpeedTime <= textWaitTimer && currentTextIndex < wholeText.Length)
            {
                if (bSkipTextAni)
                {
                    // Moving the index to the end also makes SetStoryText see the finished text
                    // and stop further typing.
                    currentTextIndex = wholeText.Length;
                    SetStoryText(wholeText);
                }
                else
                {
                    typeText += wholeText[currentTextIndex];
                    textWaitTimer = 0.0f;
                    currentTextIndex++;
                    SetStoryText(typeText);
                }
            }
        }

        /// <summary>
        /// When the character just added is "&lt;", the loop pulls the whole tag span, up to the
        /// "&gt;" of the next tag, into typeText in the same tick. This keeps the rich text from
        /// showing a half-typed tag. Without a later tag, the rest of the line is pulled in.
        /// </summary>
        private void SetStoryText(string _text)
        {
            if (_text[currentTextIndex - 1].ToString() == "<")
            {
                bool isRich = false;
                for (int i = currentTextIndex; i < wholeText.Length; i++)
                {
                    typeText += wholeText[i];
                    _text = typeText;
                    if (wholeText[i].ToString() == "<")
                    {
                        isRich = true;
                    }
                    else if (isRich == true && wholeText[i].ToString() == ">")
                    {
                        currentTextIndex++;
                        break;
                    }
                    currentTextIndex++;
                }
            }

            textStory.text = _text;

            if (currentTextIndex == wholeText.Length)
            {
                CheckClickInfoText();
            }
        }

        public void OnBtnNext()
        {
            // Ignores clicks before the first character has appeared, so a click in the same frame
            // as Show cannot skip straight to closing.
            if (textStory != null && string.Equals(textStory.text, string.Empty) && currentTextIndex < wholeText.Length)
            {
                return;
            }

            // When typing is done, a click advances the story; otherwise it only sets the skip
            // flag that Update acts on.
            if (wholeText.Length <= currentTextIndex)
            {
                if (autoProgressWaitTime == 0)
                {
                    SetNextStory();
                }
            }
            else
            {
                // The flag is cleared again only by SetText, so it lasts for the rest of the
                // current story.
                bSkipTextAni = true;
                CheckClickInfoText();
            }
        }

        private void CheckClickInfoText()
        {
        }

        // 다음으로 이동 이펙트
        private void SetActiveNextMark(bool _isActive)
        {
            nextMarkObj.SetActive(_isActive);
        }

        public void OnBtnClose()
        {
            // Runs the caller's did_ok before popping; CallSafe is used because the parameter may
            // be absent.
            UnityExtension.CallSafe(m_didOk);

            FlowNavigationHelper.Pop(this);
        }
    }
}
