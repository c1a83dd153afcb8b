/*
 * Runs one step of a tutorial chapter as a sequence of table rows. Show keeps the tutorial chapter
 * rows matching a chapter index and step group, and each SetNextStory call shows the next row's
 * talk box, NPC and optional highlighted scene object. The same call advances storyProgressIndex
 * by one, through SetTalkBox or SetTextStory. Update types the story text one character per
 * storyTextSpeedTime of unscaled time, and OnBtnNext either finishes the typing or moves on. Once
 * every row is consumed, the last row decides the exit: finishing the chapter (locally in test
 * mode, or through the step-up request and reward popup when connected), restarting the game, or
 * just closing the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using DorteTor.Data;
using DorteTor;

namespace BaseFrame
{
	/// <summary>
	/// 튜토리얼 챕터 팝업.
	/// </summary>
	public class Popup_TutorialChapter : PopupViewController
	{
		//PROPERTY : UNITY
		[SerializeField] CanvasGroup canvasGroupNpc;
		/// <summary>
		/// Talk box variants indexed by chatImageId; entry 0 is shown when a row has no talk text,
		/// and only entries above 0 supply the story text, name and next-mark references.
		/// </summary>
		[SerializeField] TutorialChapter_TalkBoxInfo[] talkBoxInfo;
		[SerializeField] StoryCharacter storyCharacter;
		[SerializeField] Button btnNext;
		[SerializeField] Color playerNameColor;
		[SerializeField] Transform targetObjectTutorialParent;
		[SerializeField] GameObject[] tutorialObjects;
		[SerializeField] float storyTextSpeedTime;

		//PROPERTY : VARIABLE
		Text textNpcName;
		Text textStory;
		GameObject nextMark;
		
		List<tb_TutorialChapter> tbTutorialChapterList;
		int storyId;
		int chatImageId;
		string chatImageAni;
		string npcAni;
		int npcFaceId;
		eTutorialObjectType tutorialObjectType;
		string tutorialObjectName;
		string tutorialObjectAni;
		/// <summary>
		/// Compared with 0 in OnBtnNext before advancing; nothing in this class assigns it, so it
		/// keeps its default 0 and a tap can always advance.
		/// </summary>
		float autoProgressWaitTime;
		/// <summary>
		/// Index of the next row to show, not the current one; once SetTalkBox or SetTextStory has
		/// advanced it, the row on screen is storyProgressIndex - 1.
		/// </summary>
		int storyProgressIndex;
		int maxStoryCount;
		/// <summary>
		/// Typing state: wholeText is the full text, typeText the prefix shown so far,
		/// currentTextIndex the count of wholeText characters shown, and textWaitTimer the unscaled
		/// seconds since the last character.
		/// </summary>
		float textWaitTimer;
		string wholeText;
		int currentTextIndex;
		string typeText;
		/// <summary>
		/// Set by a tap during typing so the next due Update shows the whole text at once.
		/// </summary>
		bool bSkipTextAni;
		/// <summary>
		/// Gates Update; false while a row is being loaded and for rows without talk box text.
		/// </summary>
		bool enableUpdateStoryText;
		/// <summary>
		/// Keeps a second tap from sending another step-up request while one is pending; reset on
		/// error so a later tap retries.
		/// </summary>
		bool bStepUpRequested;

		/// <summary>
		/// State of the real scene object named by the current row, recorded when it is shown so it
		/// can be put back when the row is closed.
		/// </summary>
		CanvasGroup targetObjectCanvasGroup;
		GameObject targetObject;
		Transform targetObjectTrans;
		int targetObjectSiblingIndex;
		Vector3 targetObjectPosition;
		Vector3 targetObjectLocalPosition;
		Vector3 targetObjectLocalScale;
		Vector3 targetObjectLocalEulerAngles;
		Transform targetObjectParentTrans;

		/// <summary>
		/// The same-named proxy object under this popup that is shown in place of the real object.
		/// </summary>
		CanvasGroup tutorialObjectCanvasGroup;
		Transform tutorialObjectTrans;

		/// <summary>
		/// True while a Game_Button or Game_List_Button proxy is shown; OnBtnNext ignores taps
		/// then, so the player has to press the highlighted button.
		/// </summary>
		bool isActiveTutorialButtonObject = false;
		/// <summary>
		/// Passed to TutorialManager.SetCompleteTutorialChapter; true when lastChapterIndex was 1
		/// at the time the chapter was finished.
		/// </summary>
		bool isGoToLobby;

		#region MONOBEHAVIOUR
		private void Awake()
		{
			InitInternalButton();
			InitInternalLabel();
		}
		#endregion

		#region OVERRIDE
		/// <summary>
		/// The back key acts the same as tapping the talk box.
		/// </summary>
		public override void OnBackKey()
		{
			this.OnBtnNext();
		}

		public override void Show(Parameters parameters)
		{
			base.Show(parameters);
			// Parameters must carry "index" and "step"; only rows matching both are kept, in the
			// order the table's values enumerate.
			int chapterIndex = parameters.GetValue<int>("index");
			int step = parameters.GetValue<int>("step");

			// Marks a chapter popup as open; PopTutorialChapter clears it.
			BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorialChapter = true;
			this.tbTutorialChapterList = TableData.Instance.GetTutorialChapterRaw().Values.ToList().FindAll(x => x.TutorialChapterIndex == chapterIndex && x.StepGroupIndex == step);
			this.maxStoryCount = this.tbTutorialChapterList.Count;
			this.storyProgressIndex = 0;
			this.bStepUpRequested = false;

			// Proxy objects left active from an earlier run are hidden before the first row can
			// show one.
			this.SetHideAllTutorialObjects();
			this.SetNextStory();
		}
		#endregion
		void SetHideAllTutorialObjects()
		{
			for (int i = 0; i < this.tutorialObjects.Length; i++)
			{
				this.tutorialObjects[i].SetActive(false);
			}
		}

		/// <summary>
		/// Resets typing so Update starts from the first character of the new text.
		/// </summary>
		void SetText(string _txt)
		{
			this.typeText = string.Empty;
			this.textWaitTimer = 0.0f;
			this.bSkipTextAni = false;
			this.currentTextIndex = 0;
			this.wholeText = this.CheckStoryText(_txt);
		}

		/// <summary>
		/// A '|' in table text becomes a line break, e.g. "Hi|there" shows on two lines.
		/// </summary>
		string CheckStoryText(string _str)
		{
			_str = _str.Replace("|", "\n");

			return _str;
		}

		void SetNextStory()
		{
			// Every row has been consumed: tb is the last row shown, since storyProgressIndex has
			// already moved past it.
			if (this.maxStoryCount <= this.storyProgressIndex)
			{
                tb_TutorialChapter tb = this.tbTutorialChapterList[this.storyProgressIndex - 1];

                // LastStory 1 ends the chapter step; the test branch completes it locally and the
                // connected branch through the server, and with neither the popup stays open.
                if (tb.LastStory == 1)
				{
					if (BF_Singleton_MonoBehaviour<BF_App>.Instance.isTutorialTest)
					{
						if (BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorialPrologue)
						{
							BF_Singleton_MonoBehaviour<TutorialManager>.Instance.SetEndTutorialPrologue();
						}
						else if (BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorialPredatorRadar)
						{
							BF_Singleton_MonoBehaviour<TutorialManager>.Instance.SetEndTutorialPredatorRadar();
						}
						else
						{
							// Read before lastChapterIndex is incremented below, so it reflects
							// the chapter being finished.
							this.isGoToLobby = BF_Singleton_MonoBehaviour<TutorialManager>.Instance.lastChapterIndex == 1;

							// Only the newest chapter grants a reward; replaying an earlier one
							// completes without it. Here lastChapterIndex is advanced locally by
							// one, where the connected branch takes it from the server.
							if (BF_Singleton_MonoBehaviour<TutorialManager>.Instance.lastChapterIndex == BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex)
							{
								string rewardText = BF_Singleton<BF_Localization>.Instance.GetText("Tutorial_Popup_RewardGet", eTextCategory.Tutorial);
								var pp = FlowNavigationHelper.PushPopup<Popup_TutorialReward>(ePopupUi.Popup_TutorialReward);
								// SetCompleteTutorialChapter is handed to the reward popup as its
								// callback instead of being called here.
								pp.Open(BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex, rewardText, this.SetCompleteTutorialChapter);
								BF_Singleton_MonoBehaviour<TutorialManager>.Instance.lastChapterIndex++;
							}
							else
							{
								this.SetCompleteTutorialChapter();
							}
						}
						this.PopTutorialChapter(true);
					}
					else if (BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
					{
						if (BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorialPrologue)
						{
							BF_Singleton_MonoBehaviour<TutorialManager>.Instance.SetEndTutorialPrologue();
							this.PopTutorialChapter(true);
						}
						else if (BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorialPredatorRadar)
						{
							BF_Singleton_MonoBehaviour<TutorialManager>.Instance.SetEndTutorialPredatorRadar();
							this.PopTutorialChapter(true);
						}
						else if (BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex == BF_Singleton_MonoBehaviour<TutorialManager>.Instance.lastChapterIndex)
						{
							// The popup stays open until the request succeeds; after a failure the
							// next tap sends it again.
							if (this.bStepUpRequested)
								return;
							this.bStepUpRequested = true;
							// Step-up request for the current chapter;
							// OnCompleteServerTutorialChapter finishes the chapter on success.
							DorteTor.Service.UserTutorialStepUpService api = DorteTor.Service.UserTutorialStepUpService.Spawn();
							api.Context.step_idx = BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex;
							api.Request(true)
								.OnSuccess(res =>
								{
									OnCompleteServerTutorialChapter(res);
								})
								.OnErrorContinueWith(() => this.bStepUpRequested = false);
						}
						else
						{
							this.PopTutorialChapter(true);
							this.SetCompleteTutorialChapter();
						}
					}
				}
				else if (tb.TutorialObjectType == (int)eTutorialObjectType.None ||
						tb.TutorialObjectType == (int)eTutorialObjectType.Game_Ui ||
						tb.TutorialObjectType == (int)eTutorialObjectType.Game_Button ||
						tb.TutorialObjectType == (int)eTutorialObjectType.Tutorial_Ui)
				{
					// Typing used unscaled time, so it ran whatever the time scale was; normal
					// speed is restored before play resumes.
					Time.timeScale = 1.0f;

					if (tb.TutorialObjectType == (int)eTutorialObjectType.Game_Ui ||
						tb.TutorialObjectType == (int)eTutorialObjectType.Game_Button ||
						tb.TutorialObjectType == (int)eTutorialObjectType.Tutorial_Ui)
					{
						// Closes the last row's object before the popup goes away.
						this.SetAtiveTutorialObject(false);
					}
					if (tb.NextStepConditionType != 0)      //  다음 스텝 조건이 있으면
					{
						// The row is handed to TutorialManager, which holds the condition leading
						// to the next step.
						BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nextTbTutorialChapter = tb;

						//  조건 수치를 화면에 표시해야 할 경우..
						if (tb.NextStepConditionType == 9 || tb.NextStepConditionType == 10)
						{
							// Condition types 9 and 10 show a counter in the in-game UI, starting
							// from 0.
							BF_Singleton_MonoBehaviour<TutorialManager>.Instance.tutorialConditionCount = 0;
							BF_Singleton_MonoBehaviour<TutorialManager>.Instance.inGameUi.tutorialInfo.SetActive(true);
							BF_Singleton_MonoBehaviour<TutorialManager>.Instance.inGameUi.tutorialInfo.SetTutorialConditionCount(BF_Singleton_MonoBehaviour<TutorialManager>.Instance.tutorialConditionCount);
						}

						//  다음 튜토리얼이 다시하기일 경우
						if (tb.StepGroupIndex == 110)
						{
							// Step group 110 closes the popup as finished (so no reel sound) and
							// restarts the game, skipping the plain close below.
							PopTutorialChapter(true);   //  전체 팝업 off
							BF_Singleton_MonoBehaviour<TutorialManager>.Instance.inGameUi.popupResult.GoRestart();
							return;
						}
					}

					// Closing without the end flag lets PopTutorialChapter play the reel sound
					// when the game is in the Fighting state.
					this.PopTutorialChapter(false);
				}
			}
			else
			{
				// 통계로그 - 튜토리얼 진행
				if (BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex == BF_Singleton_MonoBehaviour<TutorialManager>.Instance.lastChapterIndex)
				{
					// Progress event carrying the chapter number and the row index, sent only
					// while playing the newest chapter, e.g. "Progress_Tutorial 3" with value 2.
					string paramString = string.Format("{0} {1}", eFacebookEventParam.Progress_Tutorial.ToString(), BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex);
					PlatformService.Facebook.LogEvent(eFacebookEventType.Tutorial, paramString, this.storyProgressIndex);
				}

				//  이전 스텝에 오픈한 튜토리얼 오브젝트 닫기
				if (0 < this.storyProgressIndex && this.tbTutorialChapterList[this.storyProgressIndex - 1].TutorialObjectType != (int)eTutorialObjectType.None)
				{
					this.SetAtiveTutorialObject(false);
				}

				// Typing stops while the row loads; SetTextStory turns it back on.
				this.enableUpdateStoryText = false;
				this.storyId = this.tbTutorialChapterList[this.storyProgressIndex].StoryId;
				this.chatImageId = this.tbTutorialChapterList[this.storyProgressIndex].ChatImageId;
				this.chatImageAni = this.tbTutorialChapterList[this.storyProgressIndex].ChatImageAni;
				this.npcAni = this.tbTutorialChapterList[this.storyProgressIndex].NpcAni;
				this.npcFaceId = this.tbTutorialChapterList[this.storyProgressIndex].NpcFace;
				this.tutorialObjectType = (eTutorialObjectType)this.tbTutorialChapterList[this.storyProgressIndex].TutorialObjectType;
				this.tutorialObjectName = this.tbTutorialChapterList[this.storyProgressIndex].TutorialObjectName;
				this.tutorialObjectAni = this.tbTutorialChapterList[this.storyProgressIndex].TutorialObjectAni;

				// Order matters: SetTalkBox needs chatImageId, and SetTextStory, called from it,
				// needs storyId and npcAni, all read above.
				this.SetTalkBox();
				this.SetNpc();

				if (this.tutorialObjectType != eTutorialObjectType.None)
				{
					this.SetAtiveTutorialObject(true);
				}
			}
		}

		void InvokeAutoProgress(float _autoProgressTime)
		{
		}

		/// <summary>
		/// Activates only the talk box at chatImageId and takes its text references; chatImageId 0
		/// leaves them null.
		/// </summary>
		void SetTalkBox()
		{
			this.textStory = null;
			this.textNpcName = null;
			this.nextMark = null;

			for (int i = 0; i < this.talkBoxInfo.Length; i++)
			{
				bool bActive = i == this.chatImageId;
				this.talkBoxInfo[i].SetActive(bActive);
				if (0 < i && i == this.chatImageId)
				{
					this.textStory = this.talkBoxInfo[i].GetTextStory();
					this.textNpcName = this.talkBoxInfo[i].GetTextNpcName();
					this.nextMark = this.talkBoxInfo[i].GetNextObj();
				}
			}

			// A positive id means the row has text: the box is cleared, the name hidden until
			// SetTextStory decides, and typing started.
			if (0 < this.chatImageId)
			{
				this.textStory.text = string.Empty;
				this.textNpcName.gameObject.SetActive(false);
				this.SetTextStory();
				this.SetActiveNextMark(false);
			}
			else
			{
				// With no talk box text, the next mark shows at once, and the row counts as shown.
				this.SetActiveNextMark(true);
				this.storyProgressIndex++;
			}
		}

		/// <summary>
		/// An npcAni of "0" means no NPC: the group is hidden instead of being given a face and
		/// animation.
		/// </summary>
		void SetNpc()
		{
			if (!string.Equals(this.npcAni, "0"))
			{
				this.canvasGroupNpc.alpha = 1.0f;
				this.storyCharacter.SetDataForTutorial(this.npcFaceId, this.npcAni);
			}
			else
			{
				this.canvasGroupNpc.alpha = 0.0f;
			}
		}

		/// <summary>
		/// Builds the row's text and starts typing; a storyId of 0 or below gives empty text, which
		/// never types, so the next tap moves on at once.
		/// </summary>
		void SetTextStory()
		{
			string text = string.Empty;
			if (0 < this.storyId)
			{
				// Talk box 1 always shows the name; the others show it only when an NPC is on
				// screen.
				if (this.chatImageId == 1)
				{
					this.textNpcName.gameObject.SetActive(true);
				}
				else
				{
					this.textNpcName.gameObject.SetActive(!string.Equals(this.npcAni, "0"));
				}
				this.textNpcName.text = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("PartnerName_{0}", StoryCharacter.TUTORIAL_NPC_ID), eTextCategory.Partner);

				// 스토리.
				text = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("TutorialStory_{0}", this.storyId), eTextCategory.TutorialStory);
				// Each "{0}" becomes the player's nickname inside a rich-text color tag in
				// playerNameColor, which SetStoryText later reveals as one piece.
				text = text.Replace("{0}", string.Format("<color={0}>{1}</color>", this.playerNameColor.ToRGBHex(), BF_Singleton<BF_DataManager>.Instance.playerData.nickName));
			}

			this.SetText(text);
			this.enableUpdateStoryText = true;
			this.storyProgressIndex++;
		}

		/// <summary>
		/// Types one character each time storyTextSpeedTime of unscaled time passes, so it keeps
		/// going when Time.timeScale is 0; e.g. 0.05 and 40 characters take about 2 seconds.
		/// </summary>
		void Update()
		{
			if (!this.enableUpdateStoryText)
			{
				return;
			}

			this.textWaitTimer += Time.unscaledDeltaTime;
			if (this.storyTextSpeedTime <= this.textWaitTimer && this.currentTextIndex < this.wholeText.Length)
			{
				// A skip shows the rest at once on the next due tick.
				if (this.bSkipTextAni)
				{
					this.currentTextIndex = this.wholeText.Length;
					this.SetStoryText(this.wholeText);
				}
				else
				{
					this.typeText = this.typeText + this.wholeText[this.currentTextIndex];
					this.textWaitTimer = 0.0f;
					this.currentTextIndex++;
					this.SetStoryText(this.typeText);
				}
			}
		}

		/// <summary>
		/// Reveals a rich-text tag in one step: when the newest character is '&lt;', it copies
		/// characters on until the '&gt;' that follows the next '&lt;'. For
		/// "&lt;color=#F00&gt;Ann&lt;/color&gt;!" the first tick shows all of
		/// "&lt;color=#F00&gt;Ann&lt;/color&gt;" and leaves currentTextIndex at 23, before '!'.
		/// </summary>
		void SetStoryText(string _text)
		{
			if (_text[this.currentTextIndex - 1].ToString() == "<")
			{
				bool isActiveTagCheck = false;
				for (int i = this.currentTextIndex; i < this.wholeText.Length; i++)
				{
					this.typeText = this.typeText + this.wholeText[i];
					_text = this.typeText;
					if (this.wholeText[i].ToString() == "<")
					{
						isActiveTagCheck = true;
					}
					else if (isActiveTagCheck)
					{
						if (this.wholeText[i].ToString() == ">")
						{
							this.currentTextIndex++;
							break;
						}
					}

					this.currentTextIndex++;
				}
			}

			this.textStory.text = _text;
			// Reaching the end of the text shows the next mark.
			if (this.currentTextIndex == this.wholeText.Length)
			{
				this.CheckClickInfoText();
			}
		}

		public void OnBtnNext()
		{
			if (null != this.textStory)
			{
				// Ignored while a row with text has not typed its first character yet.
				if (string.Equals(this.textStory.text, string.Empty) && this.currentTextIndex < this.wholeText.Length)
				{
					return;
				}
			}

			if (this.isActiveTutorialButtonObject)
			{
				return;
			}

			// Rows without a talk box have no typing to finish, so they advance at once.
			if (this.chatImageId == 0 || this.wholeText.Length <= this.currentTextIndex)
			{
				if (this.autoProgressWaitTime == 0.0f)
				{
					this.SetNextStory();
				}
			}
			else
			{
				// The mark is shown now; the text completes on the next Update tick once the timer
				// is due.
				this.bSkipTextAni = true;
				this.CheckClickInfoText();
			}
		}

		void CheckClickInfoText()
		{
			this.SetActiveNextMark(true);
		}

		void SetActiveNextMark(bool _isActive)
		{
			if (this.nextMark)
			{
				this.nextMark.gameObject.SetActive(_isActive);
			}
		}

		public void OnBtnClose()
		{
			PopTutorialChapter(false);
		}

		/// <summary>
		/// On open it finds the real scene object by name (GameObject.Find only returns active
		/// objects) and records its transform; the branch for the row's type then moves it or hides
		/// it behind a proxy.
		/// </summary>
		public void SetAtiveTutorialObject(bool _isActive)
		{
			if (_isActive)
			{
				this.targetObject = GameObject.Find(this.tutorialObjectName);
				if (this.targetObject != null)
				{
					Debug.Log("this.targetObject.name : " + this.targetObject.name);
					this.targetObjectTrans = this.targetObject.transform;
					this.targetObjectParentTrans = this.targetObjectTrans.parent;
					this.targetObjectSiblingIndex = this.targetObjectTrans.GetSiblingIndex();
					this.targetObjectLocalPosition = this.targetObjectTrans.localPosition;
					this.targetObjectLocalScale = this.targetObjectTrans.localScale;
					this.targetObjectLocalEulerAngles = this.targetObjectTrans.localEulerAngles;
					this.targetObjectPosition = this.targetObjectTrans.position;
				}

				switch (this.tutorialObjectType)
				{
					case eTutorialObjectType.Game_Ui:
						if (this.targetObject != null)
						{
							// Game_Ui moves the real object under targetObjectTutorialParent,
							// keeping its world position; closing puts it back at its old parent
							// and sibling index.
							this.targetObjectTrans.SetParent(this.targetObjectTutorialParent);
						}
						break;

					case eTutorialObjectType.Game_Button:
						{
							this.isActiveTutorialButtonObject = _isActive;

							if (this.targetObject != null)
							{
								// Button rows hide the real button with alpha 0 and show the
								// same-named proxy under this popup at the real button's x and y,
								// with z set to 0.
								this.targetObjectCanvasGroup = this.targetObjectTrans.gameObject.AddOrGetComponent<CanvasGroup>();
								this.targetObjectCanvasGroup.alpha = 0.0f;
							}

							this.tutorialObjectTrans = BF_Util.FindObject(this.gameObject, this.tutorialObjectName).transform;
							this.tutorialObjectCanvasGroup = this.tutorialObjectTrans.gameObject.AddOrGetComponent<CanvasGroup>();
							this.tutorialObjectCanvasGroup.alpha = 1.0f;
							this.tutorialObjectCanvasGroup.gameObject.SetActive(true);
							this.tutorialObjectTrans.position = new Vector3(this.targetObjectPosition.x, this.targetObjectPosition.y, 0);

							Button targetObjectButton = this.targetObject != null ? this.targetObjectCanvasGroup.GetComponent<Button>() : null;
							if (targetObjectButton)
							{
								// The proxy's click is forwarded to the real button's onClick, so
								// pressing the highlighted proxy does what the real button does.
								this.tutorialObjectTrans.GetComponent<Button>().onClick.RemoveAllListeners();
								this.tutorialObjectTrans.GetComponent<Button>().onClick.AddListener(targetObjectButton.onClick.Invoke);
							}
						}
						break;

					//  튜토리얼 전용 UI
					case eTutorialObjectType.Game_List_Button:
						{
							this.isActiveTutorialButtonObject = _isActive;

							//  실제 버튼 숨기기
							if (this.targetObject != null)
							{
								this.targetObjectCanvasGroup = this.targetObjectTrans.gameObject.AddOrGetComponent<CanvasGroup>();
								this.targetObjectCanvasGroup.alpha = 0.0f;
							}

							//  어디를 눌러야 할 지 알려주는 화살표 표시하기
							this.tutorialObjectTrans = BF_Util.FindObject(this.gameObject, this.tutorialObjectName).transform;
							this.tutorialObjectCanvasGroup = this.tutorialObjectTrans.gameObject.AddOrGetComponent<CanvasGroup>();
							this.tutorialObjectCanvasGroup.alpha = 1.0f;
							this.tutorialObjectCanvasGroup.gameObject.SetActive(true);
							this.tutorialObjectTrans.position = new Vector3(this.targetObjectPosition.x, this.targetObjectPosition.y, 0);

							Button targetObjectButton = this.targetObject != null ? this.targetObjectCanvasGroup.GetComponent<Button>() : null;
							if (targetObjectButton)
							{
								this.tutorialObjectTrans.GetComponent<Button>().onClick.RemoveAllListeners();
								this.tutorialObjectTrans.GetComponent<Button>().onClick.AddListener(targetObjectButton.onClick.Invoke);
							}
						}
						break;

					case eTutorialObjectType.Tutorial_Ui:
						if (this.targetObject != null)
						{
							// Tutorial_Ui hides the real object and shows the proxy, playing its
							// animation unless the row gives "0".
							this.targetObjectCanvasGroup = this.targetObjectTrans.gameObject.AddOrGetComponent<CanvasGroup>();
							this.targetObjectCanvasGroup.alpha = 0.0f;
						}

						this.tutorialObjectTrans = BF_Util.FindObject(this.gameObject, this.tutorialObjectName).transform;
						this.tutorialObjectCanvasGroup = this.tutorialObjectTrans.gameObject.AddOrGetComponent<CanvasGroup>();
						this.tutorialObjectCanvasGroup.alpha = 1.0f;
						this.tutorialObjectCanvasGroup.gameObject.SetActive(true);
						
						// After this, the target transform refers to the tutorial object itself. The
						// canvas group stays the real object's, so closing shows it again.
						this.targetObjectTrans =this.tutorialObjectTrans;

						Animator tutorialAni = this.tutorialObjectTrans.GetComponent<Animator>();
						if (tutorialAni && !string.Equals(this.tutorialObjectAni, "0"))
						{
							tutorialAni.Play(this.tutorialObjectAni);
						}
						break;
				}
            }
			else
			{
				// Closing always lets OnBtnNext take taps again.
				this.isActiveTutorialButtonObject = _isActive;

				switch (this.tutorialObjectType)
				{
					case eTutorialObjectType.Game_Ui:
						if (this.targetObject != null)
						{
							this.targetObjectTrans.SetParent(this.targetObjectParentTrans);
							this.targetObjectTrans.SetSiblingIndex(this.targetObjectSiblingIndex);
						}
						break;

					case eTutorialObjectType.Game_Button:
					case eTutorialObjectType.Game_List_Button:  //  튜토리얼 전용 UI
					case eTutorialObjectType.Tutorial_Ui:
						if (this.targetObject != null)
						{
							this.targetObjectCanvasGroup.alpha = 1.0f;
						}
						// The proxy is hidden and its runtime listeners dropped, so later taps on
						// it no longer reach the real button.
						this.tutorialObjectCanvasGroup.alpha = 0.0f;

						Button targetObjectButton = this.tutorialObjectCanvasGroup.GetComponent<Button>();
						if (targetObjectButton)
						{
							targetObjectButton.onClick.RemoveAllListeners();
						}

						this.SetHideAllTutorialObjects();

						// A closed Game_Button also closes the popup.
						if (this.tutorialObjectType == eTutorialObjectType.Game_Button)
						{
							this.PopTutorialChapter();
						}
						break;
				}
			}
		}

		/// <summary>
		/// Order matters: isGoToLobby and the reward lookup read lastChapterIndex before it is
		/// replaced by the server's current_step.
		/// </summary>
		void OnCompleteServerTutorialChapter(DorteTor.Service.UserTutorialStepUpService.ResponseContext res)
		{
			GameIoc.PlayerViewModel.UpdatePlayer(res.player);

			this.isGoToLobby = BF_Singleton_MonoBehaviour<TutorialManager>.Instance.lastChapterIndex == 1;

			tb_TutorialReward tb = TableData.Instance.GetTutorialReward(BF_Singleton_MonoBehaviour<TutorialManager>.Instance.lastChapterIndex);
			PlatformService.Facebook.LogEvent(eFacebookEventType.Tutorial, eFacebookEventParam.Complete_Tutorial, tb.EventName);

			BF_Singleton_MonoBehaviour<TutorialManager>.Instance.lastChapterIndex = res.tutorial.current_step;
			// The chapter popup closes before the reward popup is pushed, with
			// SetCompleteTutorialChapter as that popup's callback.
			this.PopTutorialChapter(true);
			
			string rewardText = BF_Singleton<BF_Localization>.Instance.GetText("Tutorial_Popup_RewardGet", eTextCategory.Tutorial);
			var pp = FlowNavigationHelper.PushPopup<Popup_TutorialReward>(ePopupUi.Popup_TutorialReward);
			pp.Open(BF_Singleton_MonoBehaviour<TutorialManager>.Instance.nowChapterIndex, rewardText, this.SetCompleteTutorialChapter);
		}

		void SetCompleteTutorialChapter()
		{
			BF_Singleton_MonoBehaviour<TutorialManager>.Instance.SetCompleteTutorialChapter(this.isGoToLobby);
		}

		/// <summary>
		/// Pops this popup and clears isTutorialChapter; without the end flag, a reel-unwind sound
		/// plays if the in-game UI is in the Fighting state.
		/// </summary>
		void PopTutorialChapter(bool _isEndTutorial = false)
		{
			FlowNavigationHelper.Pop(this);

			if (!_isEndTutorial && BF_Singleton_MonoBehaviour<TutorialManager>.Instance.inGameUi && BF_Singleton_MonoBehaviour<TutorialManager>.Instance.inGameUi.GetStatus() == eInGameStatus.Fighting)
			{
				BF_Singleton<BF_Sound>.Instance.PlayEffect(BF_Enum.eSound.FX_Rod_Unwind);
			}

			BF_Singleton_MonoBehaviour<TutorialManager>.Instance.isTutorialChapter = false;
		}
    }
}
