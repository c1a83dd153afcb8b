/*
 * Plays a mission story as a list of MissionStoryData steps. Each step sets up to two NPCs (left
 * and right), a talk box, an optional extra image, a sound, and a localized line that is typed out
 * one character at a time. Show reads the steps and flags, and Init clears both sides before
 * starting the first step. Each later SetNextStory call, from the next button, the back key or a
 * timed Invoke, applies the step at storyProgressIndex and advances it. After the last step the
 * popup pops itself and, unless it is a replay, asks MissionStageStoryManager to open its info
 * popup; the back key is locked meanwhile.
 */
using DorteTor;
using DorteTor.Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

namespace BaseFrame
{
	public class Popup_MissionStageStory : PopupViewController
    {
        /// <summary>
        /// In step data, NPC id 0 is an empty side and 1 is the player, who gets the nickname as
        /// name and no spawned character.
        /// </summary>
        private enum eNpcId
        {
            None = 0,
            Player,
        }

        private Action m_didOk = null;
        [SerializeField] private StoryTalkBoxManager storyTalkBoxManager;
        [SerializeField] private Text textStory;
        [SerializeField] public Text[] characterName;
        [SerializeField] private Transform[] characterParent;
        [SerializeField] private Transform extraParent;
        [SerializeField] private GameObject nextMark;
        [SerializeField] private Color playerNameColor;

        /// <summary>
        /// Taken from the step's ActivePosition minus 1, so the table's positions are one higher
        /// than the enum values.
        /// </summary>
        private eMissionStoryActivePos activePos;
        private int[] npcId;
        /// <summary>
        /// Ids from the previous step, so an NPC or extra image is respawned only when its id
        /// changes.
        /// </summary>
        private int[] oldNpcId;
        private string[] npcAniName;
        private int[] npcFaceId;
        private Transform[] npcTrans;
        private StoryCharacter[] storyCharacter;
        private Transform extraTrans;
        private int extraImageId, oldExtraImageId;

        private string soundName;
        private float soundWaitTime;
        private int talkBoxId;
        private float autoProgressWaitTime;

        private int storyProgressIndex;
        private List<MissionStoryData> missionStoryDataList;
        private int stageIndex;
        private bool isReplay;
        private int maxStoryCount;

        private const float TEXT_WAIT_TIME = 0.015f;
        private float textWaitTimer = 0.0f;
        private string wholeText = null;
        /// <summary>
        /// Count of wholeText characters already shown; typeText holds that shown prefix.
        /// </summary>
        private int currentTextIndex = 0;
        private string typeText = null;

        private bool bSkipTextAni = false;
        bool isStageMission;

        void Awake()
        {
            InitInternalButton();
            InitInternalLabel();

            // Every per-side array has two entries, 0 for left and 1 for right.
            npcId = new int[2];
            oldNpcId = new int[2];
            npcAniName = new string[2];
            npcFaceId = new int[2];
            npcTrans = new Transform[2];
            storyCharacter = new StoryCharacter[2];
        }

        public override void OnBackKey()
        {
            // The back key ends a replay at once; otherwise it acts like the next button.
            if (isReplay)
            {
                SetEndStory();
            }
            else
            {
                OnBtnNext();
            }
        }

        public override void Show(Parameters parameters)
        {
            base.Show(parameters);

            // maxStoryCount is fixed here from the list, so an empty list ends on the first
            // SetNextStory.
            stageIndex = parameters.GetValue<int>("index");
            missionStoryDataList = parameters.GetValue<List<MissionStoryData>>("list");
            isReplay = parameters.GetValue<bool>("replay");
            maxStoryCount = missionStoryDataList.Count;
            isStageMission = parameters.GetValue<bool>("stage_mission");
            Init();
        }

        private void Init()
        {
            storyProgressIndex = 0;

            // Clears both sides and zeroes the old ids, so nothing from an earlier showing remains
            // and the first step spawns fresh.
            for (int i = 0; i < 2; ++i)
            {
                npcId[i] = 0;
                oldNpcId[i] = 0;
                npcAniName[i] = string.Empty;
                npcFaceId[i] = 0;
                characterName[i].text = string.Empty;

                DespawnNpc(i);
            }

            activePos = eMissionStoryActivePos.Ready;
            textStory.text = string.Empty;
            DespawnExtraImage();
            extraImageId = 0;
            oldExtraImageId = 0;

            SetNextStory();
        }

        private void SetText(string _txt)
        {
            this.typeText = string.Empty;
            this.textWaitTimer = 0f;
            this.bSkipTextAni = false;
            this.currentTextIndex = 0;
            this.wholeText = CheckStoryText(_txt);
        }

        private string CheckStoryText(string _str)
        {
            // A | in table text becomes a line break.
            _str = _str.Replace("|", "\n");

            return _str;
        }

        private void SetNextStory()
        {
            BF_Singleton_MonoBehaviour<BF_App>.Instance.isLockBackKey = true;

            // Stops the previous step's sound, but not on the first step, since none has played
            // yet. "0" marks a step with no sound, and any other soundName must name an eSound
            // member.
            if (0 < storyProgressIndex && !string.Equals("0", soundName))
            {
                BF_Enum.eSound sound = (BF_Enum.eSound)Enum.Parse(typeof(BF_Enum.eSound), soundName);
                BF_Singleton<BF_Sound>.Instance.StopEffect(sound);
            }

            // storyProgressIndex counts steps already started, so reaching the step count ends the
            // story.
            if (maxStoryCount <= storyProgressIndex)
            {
                SetEndStory();
            }
            else
            {
                SetActiveNextMark(false);

                activePos = (eMissionStoryActivePos)(missionStoryDataList[storyProgressIndex].ActivePosition - 1);

                npcId[0] = missionStoryDataList[storyProgressIndex].LeftNpcId;
                npcId[1] = missionStoryDataList[storyProgressIndex].RightNpcId;

                npcAniName[0] = missionStoryDataList[storyProgressIndex].LeftNpcAni;
                npcAniName[1] = missionStoryDataList[storyProgressIndex].RightNpcAni;

                npcFaceId[0] = missionStoryDataList[storyProgressIndex].LeftNpcFace;
                npcFaceId[1] = missionStoryDataList[storyProgressIndex].RightNpcFace;

                extraImageId = missionStoryDataList[storyProgressIndex].ExtraImageId;

                autoProgressWaitTime = missionStoryDataList[storyProgressIndex].AutoProgressWaitTime;
                // A positive wait advances after that many seconds on its own, and OnBtnNext will
                // not advance such a step by hand.
                if (0.0f < autoProgressWaitTime)
                {
                    Invoke("SetNextStory", autoProgressWaitTime);
                }

                soundName = missionStoryDataList[storyProgressIndex].SoundName;
                soundWaitTime = missionStoryDataList[storyProgressIndex].SoundWaitTime;
                SetSound();

                talkBoxId = missionStoryDataList[storyProgressIndex].ChatImageId;
                string talkBoxAni = missionStoryDataList[storyProgressIndex].ChatImageAni;

                // SetCharacterName and SetNpcObj read the activePos, npcId and talkBoxId set
                // above, so these calls must follow those assignments.
                storyTalkBoxManager.SetData(talkBoxId, talkBoxAni, activePos);
                SetTextStory(storyProgressIndex);
                SetCharacterName(storyProgressIndex);
                SetNpcObj(storyProgressIndex);
                SetExtraImage(storyProgressIndex);
            }
            // Also incremented after the end, so later calls still take the end branch.
            storyProgressIndex++;
        }

        private void InvokeAutoProgress(float _autoProgressTime)
        {
            
        }

        private void SetEndStory()
        {
            // The back key is unlocked before popping, and the info popup opens only for a first
            // viewing.
            BF_Singleton_MonoBehaviour<BF_App>.Instance.isLockBackKey = false;
            FlowNavigationHelper.Pop(this);

            if (!isReplay)
            {
                BF_Singleton_MonoBehaviour<MissionStageStoryManager>.Instance.OpenPopupInfo();
            }
        }

        private void SetSound()
        {
            // Cancels a pending sound from an earlier step, so only this step's sound plays, after
            // soundWaitTime seconds.
            CancelInvoke("PlaySound");
            if (!string.Equals("0", soundName))
            {
                Invoke("PlaySound", soundWaitTime);
            }
        }

        private void PlaySound()
        {
            BF_Enum.eSound sound = (BF_Enum.eSound)Enum.Parse(typeof(BF_Enum.eSound), soundName);
            BF_Singleton<BF_Sound>.Instance.PlayEffect(sound);
        }

        private void SetExtraImage(int _progressIndex)
        {
            // Id 0 removes an image kept from the previous step. A new id spawns one, the same id
            // keeps it, and a different id replaces it.
            if (extraImageId == 0)
            {
                if (0 < oldExtraImageId)
                {
                    DespawnExtraImage();
                }
            }
            else
            {
                if (oldExtraImageId == 0)
                {
                    SpawnExtraImage();
                }
                else if (oldExtraImageId == extraImageId)
                {

                }
                else
                {
                    DespawnExtraImage();
                    SpawnExtraImage();
                }
            }
            oldExtraImageId = extraImageId;
        }

        private void SetTextStory(int _progressIndex)
        {
            string str = string.Empty;
            // Talk box id 0 is a step without dialogue, so the text is empty.
            if (talkBoxId == 0)
            {
                textStory.text = string.Empty;
            }
            else
            {
                // Stage and sudden stories use different key prefixes and text categories, each
                // followed by the StoryId.
                if (isStageMission)
                {
					str = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("MissionStageStory_{0}", missionStoryDataList[_progressIndex].StoryId), eTextCategory.MissionStageStory);
				}
                else
                {
					str = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("MissionSuddenStory_{0}", missionStoryDataList[_progressIndex].StoryId), eTextCategory.MissionSuddenStory);				
				}
                // {0} becomes the nickname inside a color tag, which SetStoryText reveals whole
                // instead of letter by letter.
                str = str.Replace("{0}", string.Format("<color={0}>{1}</color>", playerNameColor.ToRGBHex(), BF_Singleton<BF_DataManager>.Instance.playerData.nickName));
            }
            SetText(str);
        }

        private void SetCharacterName(int _progressIndex)
        {
            string str = string.Empty;
            for (int i = 0; i < npcId.Length; i++)
            {
                if (npcId[i] == 0 || talkBoxId == 0)
                {
                    str = string.Empty;
                }
                else if (npcId[i] == (int)eNpcId.Player)
                {
                    str = BF_Singleton<BF_DataManager>.Instance.playerData.nickName;
                }
                else
                {
					str = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("MissionNpc_{0}", npcId[i]), eTextCategory.MissionNpc);
				}
				characterName[i].text = str;
            }

            characterName[0].gameObject.SetActive(false);
            characterName[1].gameObject.SetActive(false);

            // Only the speaking side's name shows; All shows both, and any other position shows
            // none.
            if (activePos == eMissionStoryActivePos.Left)
            {
                characterName[0].gameObject.SetActive(true);
            }
            else if (activePos == eMissionStoryActivePos.Right)
            {
                characterName[1].gameObject.SetActive(true);
            }
            else if (activePos == eMissionStoryActivePos.All)
            {
                characterName[0].gameObject.SetActive(true);
                characterName[1].gameObject.SetActive(true);
            }
        }

        private void SetNpcObj(int _progressIndex)
        {
            if (activePos == eMissionStoryActivePos.Ready)
            {
                
            }
            else
            {
                for (int i = 0; i < 2; i++)
                {
                    if (npcId[i] == 0)
                    {
                        DespawnNpc(i);
                    }
                    else if (npcId[i] == (int)eNpcId.Player)
                    {
                        DespawnNpc(i);
                    }
                    else
                    {
                        // The same NPC only gets new face, animation and side; a changed id spawns
                        // a new character from the pool.
                        if (oldNpcId[i] == npcId[i])
                        {
                            if (storyCharacter[i])
                            {
                                storyCharacter[i].SetData(i, activePos, npcId[i], npcFaceId[i], npcAniName[i]);
                            }
                        }
                        else if (oldNpcId[i] != npcId[i])
                        {
                            SpawnNpc(i, npcId[i]);
                        }
                    }
                    
                    oldNpcId[i] = npcId[i];
                }
            }
        }

        private void SpawnNpc(int i, int _npcId)
        {
            DespawnNpc(i);

            string poolData = "StoryCharacter_" + _npcId;
            // Takes the pooled StoryCharacter_<id> prefab, places it 180 units right within that
            // side's parent, and keeps its StoryCharacter for later SetData calls.
            npcTrans[i] = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnStory(BF_PoolManager.ePoolMgrCategory.Story, poolData);
            npcTrans[i].SetParent(characterParent[i]);
            npcTrans[i].localPosition = new Vector3(180, 0, 0);
            npcTrans[i].localScale = Vector3.one;
            npcTrans[i].localEulerAngles = Vector3.zero;
            storyCharacter[i] = npcTrans[i].GetComponent<StoryCharacter>();
            storyCharacter[i].SetData(i, activePos, npcId[i], npcFaceId[i], npcAniName[i]);
        }

        private void DespawnNpc(int _pos)
        {
            for (int i = 0; i < characterParent[_pos].childCount; i++)
            {
                BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Story, characterParent[_pos].GetChild(0));
            }
        }

        private void SpawnExtraImage()
        {
            string poolData = "StoryExtraImage_" + extraImageId;
            extraTrans = BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.SpawnStory(BF_PoolManager.ePoolMgrCategory.Story, poolData);
            // Stretches the image over extraParent and moves extraParent in front of its siblings
            // so the image draws over them.
            extraTrans.SetParent(extraParent);
            extraTrans.localPosition = Vector3.zero;
            extraTrans.localScale = Vector3.one;
            extraTrans.rectTransform().offsetMin = Vector2.zero;
            extraTrans.rectTransform().offsetMax = Vector2.zero;
            extraTrans.parent.SetAsLastSibling();

            Animator extraTransAni = extraTrans.GetComponent<Animator>();
            extraTransAni.Play("image_on");
        }

        private void DespawnExtraImage()
        {
            for (int i = 0; i < extraParent.childCount; i++)
            {
                BF_Singleton_MonoBehaviour<BF_PoolManager>.Instance.DeSpawn(BF_PoolManager.ePoolMgrCategory.Story, extraTrans);
            }
        }

        private void Update()
        {
            // Nothing is typed while the text object is hidden or before the first SetText.
            if(!textStory.gameObject.activeSelf || wholeText == null)
            {
                return;
            }
            
            this.textWaitTimer += Time.unscaledDeltaTime;

            if (TEXT_WAIT_TIME <= this.textWaitTimer)
            {
                if (this.currentTextIndex < wholeText.Length)
                {
                    // Once OnBtnNext sets the skip flag, the rest appears on the next tick.
                    // Otherwise one character is added per tick and the timer restarts, so 40
                    // characters take at least 40 × 0.015 = 0.6 seconds, and longer when frames
                    // run slower.
                    if (bSkipTextAni)
                    {
                        this.currentTextIndex = wholeText.Length;
                        SetStoryText(this.wholeText);
                    }
                    else
                    {
                        this.typeText += wholeText[this.currentTextIndex];
                        this.textWaitTimer = 0f;
                        this.currentTextIndex++;

                        SetStoryText(this.typeText);
                    }
                }
            }
        }

        private void SetStoryText(string _text)
        {
            // A new < pulls in characters up to the > that follows the next <. An opening tag, its
            // text and the closing tag therefore appear together, and no partial tag is ever
            // shown.
            if (_text[currentTextIndex - 1].ToString() == "<")
            {
                bool isPassColor = false;
                for (int i = currentTextIndex; i < wholeText.Length; i++)
                {
                    typeText += wholeText[i];
                    _text = typeText;
                    
                    if (wholeText[i].ToString() == "<")
                    {
                        isPassColor = true;
                    }
                    else if (isPassColor)
                    {
                        if (wholeText[i].ToString() == ">")
                        {
                            currentTextIndex += 1;
                            break;
                        }
                    }
                    
                    currentTextIndex += 1;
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
            // With all text shown, the click moves to the next step unless the step runs on a
            // timer. While typing, the click only finishes the text.
            if (wholeText.Length <= currentTextIndex)
            {
                if(autoProgressWaitTime == 0)
                {
                    SetNextStory();    
                }
                    
            }
            else
            {
                bSkipTextAni = true;

                CheckClickInfoText();
            }
        }

        private void CheckClickInfoText()
        {
            SetActiveNextMark(true);
        }

        private void SetActiveNextMark(bool _isActive)
        {
            nextMark.gameObject.SetActive(_isActive);
        }

        public void OnBtnClose()
        {
            // Closes without playing the remaining steps and without opening the info popup.
            BF_Singleton_MonoBehaviour<BF_App>.Instance.isLockBackKey = false;
            FlowNavigationHelper.Pop(this);
        }

        public override void Hide()
        {
            m_didOk.CallSafe();
            base.Hide();
        }
    }
}
