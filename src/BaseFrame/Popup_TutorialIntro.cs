/*
 * Plays the tutorial intro. Each row of the intro table, in table order, sets a background
 * animation, a fading caption and the NPC, then types its story text after the row's delay. Taps
 * and the back key finish the typing or move to the next row, and storyProgressIndex advances in
 * SetTextStory, which Invoke calls after that delay. After the last row, test mode sets
 * lastChapterIndex to 1, while a connected client sends a step-up for step 0 and takes the
 * server's current_step. Either way SetNextTutorial asks TutorialManager to check that chapter and
 * closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using DorteTor.Data;
using DorteTor;

namespace BaseFrame
{
	public class Popup_TutorialIntro : PopupViewController
	{
		//PROPERTY : UNITY
		[SerializeField] Animator bgAnimator;
		[SerializeField] CanvasGroup canvasGroupMaker;
		[SerializeField] CanvasGroup canvasGroupNpc;
		[SerializeField] CanvasGroup canvasGroupTalk;
		[SerializeField] StoryCharacter storyCharacter;
		[SerializeField] Text textMaker;
		[SerializeField] Text textNpcName;
		[SerializeField] Text textStory;
		[SerializeField] GameObject nextMarkObj;
		[SerializeField] Color playerNameColor;
		[SerializeField] float makerShowHideTime;
		[SerializeField] float makerDurationTime;
		[SerializeField] float storyTextSpeedTime;

		//PROPERTY : VARIABLE
		List<tb_TutorialIntro> tbTutorialIntroList;
		int storyId;
		int makerId;
		string bgAni;
		string npcAni;
		int npcFaceId;
		/// <summary>
		/// Seconds from loading a row until its text starts typing.
		/// </summary>
		float delayViewStory;
		/// <summary>
		/// Caption tween; killed when the next row starts so its callbacks stop changing
		/// canvasGroupMaker's alpha.
		/// </summary>
		Sequence sqMakerAni;
		float autoProgressWaitTime;

		int storyProgressIndex;
		int maxStoryCount;

		float textWaitTimer;
		string wholeText;
		int currentTextIndex;
		string typeText;
		bool bSkipTextAni;
		bool enableUpdateStoryText;
		/// <summary>
		/// Blocks a second step-up request while one is pending; reset on error so a later tap
		/// retries.
		/// </summary>
		bool bStepUpRequested;

		#region MONOBEHAVIOUR
		private void Awake()
		{
			InitInternalButton();
			InitInternalLabel();
		}
		#endregion

		public override void OnBackKey()
		{
			OnBtnNext();
		}

		public override void Show(Parameters parameters)
		{
			base.Show(parameters);

			this.tbTutorialIntroList = TableData.Instance.GetTutorialIntroRaw().Values.ToList();

			this.maxStoryCount = this.tbTutorialIntroList.Count;
			this.storyProgressIndex = 0;
			this.bStepUpRequested = false;

			this.textStory.text = string.Empty;

			this.SetNextStory();
		}

		void SetText(string _txt)
		{
			this.typeText = string.Empty;
			this.textWaitTimer = 0.0f;
			this.bSkipTextAni = false;
			this.currentTextIndex = 0;
			this.wholeText = this.CheckStoryText(_txt);
		}

		string CheckStoryText(string _str)
		{
			_str = _str.Replace("|", "\n");

			return _str;
		}

		void SetNextStory()
		{
			if (this.maxStoryCount <= this.storyProgressIndex)
			{
				// After the last row, test mode finishes locally with chapter 1; otherwise a
				// single step-up request for step 0 is sent when connected, and with neither, the
				// tap does nothing.
				if (BF_Singleton_MonoBehaviour<BF_App>.Instance.isTutorialTest)
				{
					BF_Singleton_MonoBehaviour<TutorialManager>.Instance.lastChapterIndex = 1;
					this.SetNextTutorial();
				}
				else if (!this.bStepUpRequested && BF_Singleton_MonoBehaviour<BF_App>.Instance.IsConnectServer())
				{
					this.bStepUpRequested = true;
					DorteTor.Service.UserTutorialStepUpService api = DorteTor.Service.UserTutorialStepUpService.Spawn();
					api.Context.step_idx = 0;
					api.Request(true)
						.OnSuccess(res =>
						{
							OnCompleteServerTutorialIntro(res);
						})
						.OnErrorContinueWith(() => this.bStepUpRequested = false);
				}
			}
			else
			{
				SetActiveNextMark(false);

				this.enableUpdateStoryText = false;

				// A caption still fading from the previous row is stopped and hidden before the
				// new one starts.
				if (this.sqMakerAni != null && this.sqMakerAni.IsActive())
				{
					this.sqMakerAni.Kill();
				}
				this.canvasGroupMaker.alpha = 0.0f;

				this.storyId = this.tbTutorialIntroList[this.storyProgressIndex].StoryId;
				this.makerId = this.tbTutorialIntroList[this.storyProgressIndex].MakerId;
				this.bgAni = this.tbTutorialIntroList[this.storyProgressIndex].BgAni;
				this.npcAni = this.tbTutorialIntroList[this.storyProgressIndex].NpcAni;
				this.npcFaceId = this.tbTutorialIntroList[this.storyProgressIndex].NpcFace;
				this.delayViewStory = this.tbTutorialIntroList[this.storyProgressIndex].DelayStoryText;

				this.bgAnimator.Play(this.bgAni);

				this.SetMaker(this.makerId);
				this.SetNpc();

				this.textStory.text = string.Empty;
				this.textNpcName.gameObject.SetActive(false);

				// Invoke looks the method up by name, so renaming SetTextStory breaks this without
				// a compile error. Taps during the delay are ignored because story text updating
				// is still disabled.
				this.Invoke("SetTextStory", this.delayViewStory);
			}
		}

		void InvokeAutoProgress(float _autoProgressTime)
		{
		}

		/// <summary>
		/// The tween moves the caption's local z from 0 to 1, holds it, then takes it back to 0,
		/// and UpdateMakerAni copies z into the alpha. For example, makerShowHideTime 0.5 and
		/// makerDurationTime 2 give a 0.5 s fade in, 2 s fully shown and a 0.5 s fade out. A
		/// makerId of 0 or below shows no caption.
		/// </summary>
		void SetMaker(int _makerId)
		{
			if (0 < _makerId)
			{
				this.textMaker.text = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("TutorialStory_Maker_{0}", _makerId), eTextCategory.TutorialStory);

				// z starts at 0 so the first step fades in from fully transparent.
				this.textMaker.transform.localPosition = Vector3.zero;

				this.sqMakerAni = DOTween.Sequence();
				this.sqMakerAni.Append(this.textMaker.transform.DOLocalMoveZ(1.0f, this.makerShowHideTime).OnUpdate(UpdateMakerAni));
				this.sqMakerAni.Append(this.textMaker.transform.DOLocalMoveZ(1.0f, this.makerDurationTime).OnUpdate(UpdateMakerAni));
				this.sqMakerAni.Append(this.textMaker.transform.DOLocalMoveZ(0.0f, this.makerShowHideTime).OnUpdate(UpdateMakerAni));
			}
		}

		void UpdateMakerAni()
		{
			this.canvasGroupMaker.alpha = this.textMaker.transform.localPosition.z;
		}

		/// <summary>
		/// Updates the NPC only when npcAni is not "0".
		/// </summary>
		void SetNpc()
		{
			if (!string.Equals(this.npcAni, "0"))
			{
				this.canvasGroupNpc.alpha = 1.0f;
				this.storyCharacter.SetDataForTutorial(this.npcFaceId, this.npcAni);
			}
		}

		/// <summary>
		/// Runs through Invoke after the row's delay: builds the text with "{0}" replaced by the
		/// colored nickname, starts typing and advances storyProgressIndex.
		/// </summary>
		void SetTextStory()
		{
			string text = string.Empty;
			if (0 < this.storyId)
			{
				this.textNpcName.gameObject.SetActive(!string.Equals(this.npcAni, "0"));
				this.textNpcName.text = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("PartnerName_{0}", StoryCharacter.TUTORIAL_NPC_ID), eTextCategory.Partner);

				// 스토리.
				text = BF_Singleton<BF_Localization>.Instance.GetText(string.Format("TutorialStory_Intro_{0}", this.storyId), eTextCategory.TutorialStory);
				text = text.Replace("{0}", string.Format("<color={0}>{1}</color>", this.playerNameColor.ToRGBHex(), BF_Singleton<BF_DataManager>.Instance.playerData.nickName));
			}

			this.SetText(text);
			this.enableUpdateStoryText = true;
			this.storyProgressIndex++;
		}

		void Update()
		{
			// Typing also pauses while the story text object is inactive.
			if (!this.textStory.gameObject.activeSelf)
			{
				return;
			}

			if (!this.enableUpdateStoryText)
			{
				return;
			}

			this.textWaitTimer += Time.unscaledDeltaTime;
			if (this.storyTextSpeedTime <= this.textWaitTimer && this.currentTextIndex < this.wholeText.Length)
			{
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
		/// Same tag handling as the chapter popup: a '&lt;' pulls in characters through the '&gt;'
		/// after the next '&lt;', so a colored name appears whole.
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
			if (this.currentTextIndex == this.wholeText.Length)
			{
				this.CheckClickInfoText();
			}
		}

		public void OnBtnNext()
		{
			if (null != this.textStory)
			{
				// Also guards wholeText, which SetText only assigns once the delayed SetTextStory
				// runs.
				if (!this.enableUpdateStoryText)
				{
					return;
				}
			}

			if (this.wholeText.Length <= this.currentTextIndex)
			{
				if (this.autoProgressWaitTime == 0.0f)
				{
					this.SetNextStory();
				}
			}
			else
			{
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
			this.nextMarkObj.SetActive(_isActive);
		}

		public void OnBtnClose()
		{
			FlowNavigationHelper.Pop(this);
		}

		/// <summary>
		/// lastChapterIndex takes the server's current_step before SetNextTutorial reads it.
		/// </summary>
		void OnCompleteServerTutorialIntro(DorteTor.Service.UserTutorialStepUpService.ResponseContext res)
		{
			PlatformService.Facebook.LogEvent(eFacebookEventType.Tutorial, eFacebookEventParam.Complete_Tutorial, "stage_tuto_0");
			BF_Singleton_MonoBehaviour<TutorialManager>.Instance.lastChapterIndex = res.tutorial.current_step;
			this.SetNextTutorial();
		}

		/// <summary>
		/// TutorialManager is asked to check the chapter for lastChapterIndex before this popup
		/// pops.
		/// </summary>
		void SetNextTutorial()
		{
			int tutorialChapterIndex = BF_Singleton_MonoBehaviour<TutorialManager>.Instance.lastChapterIndex;
			BF_Singleton_MonoBehaviour<TutorialManager>.Instance.CheckTutorialChapter(tutorialChapterIndex);

			FlowNavigationHelper.Pop(this);
		}
	}
}
