/*
 * Plays a content tutorial as NPC dialogue rows loaded for the content type passed to Show, typing
 * each row's localized text one character at a time in Update. Show resets the row counter and
 * calls SetNextStory, which loads the current row and hands its text through SetTextStory to
 * SetText. Taps, including the back key, first finish a row that is still typing and then move to
 * the next row. After the last row, completion goes to the server, or the popup closes directly
 * when offline.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DorteTor;

namespace BaseFrame
{
	public class Popup_ContentsTutorial : PopupViewController 
	{
		[SerializeField] private CanvasGroup canvasGroupNpc;
		[SerializeField] private CanvasGroup canvasGroupTalk;

		[SerializeField] private StoryCharacter storyCharacter;
		[SerializeField] private Text textNpcName;
		[SerializeField] private Text textStory;
		[SerializeField] private GameObject nextMarkObj;
		[SerializeField] private Color playerNameColor;

		[SerializeField] private float makerShowHideTime;
		[SerializeField] private float makerDurationTime;
		/* 텍스트 출력 속도 */
		[SerializeField] private float storyTextSpeedTime;

		/* contents_type*/
		private eContentsTutorialType contentsType;
		/* tb 테이블 */
		private List<DorteTor.Data.tb_ContentstutorialContents> tbContentsTuto;
		/* story_id */
		private int storyId;
		/* npc_ani */
		private string npcAni;
		/* npc_face */
		private int npcFaceId;
		/* 스토리 싱크 */
		private Sequence sqMakerAni;
		/* 다음 스토리로 넘어가는데 걸리는 시간 */
		private float autoProgressWaitTime;
		/* 스토리 걸음 */
		private int storyProgressIndex;
		/* 최대 스토리 갯수 */
		private int maxStoryCount;
		/* 텍스트 타이머 */
		private float textWaitTimer;
		/* 전체 텍스트 */
		private string wholeText;
		/* 텍스트 카운트 */
		private int currentTextIndex;
		/* 텍스트 스트링 */
		private string typeText;
		/* 텍스트 바로 보이기 */
		private bool bSkipTextAni;
		/* 텍스트 업데이트 활성 */
		private bool enableUpdateStoryText;
		/// <summary>
		/// Set once the completion request is sent, so repeated taps after the last row don't send
		/// it again. It is cleared on error so that a later tap can retry.
		/// </summary>
		private bool bStepUpRequested;





		void Awake()
		{
			InitInternalButton();
			InitInternalLabel();
		}

		public override void OnBackKey()
		{
			OnBtnNext();
		}

		public override void Show(Parameters parameters)
		{
			base.Show(parameters);

			// 파라미터
			contentsType = parameters.GetValue<eContentsTutorialType>("ContentsTutorialType", true);

			// 스토리 테이블 가져오기
			tbContentsTuto = DorteTor.Data.tb_ContentstutorialContents.Manager.GetContents((int)contentsType);
			// Rows are read by index below this count. An empty table sends the first SetNextStory
			// straight to the completion path.
			maxStoryCount = tbContentsTuto.Count;
			storyProgressIndex = 0;
			bStepUpRequested = false;

			textStory.text = string.Empty;

			SetNextStory();
		}
		/// <summary>
		/// _text -> StoryText
		/// </summary>
		private void SetText( string _txt )
		{
			typeText = string.Empty;
			textWaitTimer = 0f;
			bSkipTextAni = false;
			currentTextIndex = 0;
			// Update builds typeText from wholeText starting at index zero, so the counters are
			// reset together for each row.
			wholeText = CheckStoryText( _txt );
		}

		private string CheckStoryText( string _str )
		{
			// Each "|" becomes a line break, so "Hi|there" shows on two lines.
			_str = _str.Replace( "|", "\n" );
			return _str;
		}

		private void SetNextStory()
		{
			// After the last row, completion is reported to the server. On this path the popup
			// closes only in the success handler. Without a server connection, the popup closes
			// at once.
			if ( maxStoryCount <= storyProgressIndex ) 
			{
				if( BF_App.Instance.IsConnectServer())
				{
					if( bStepUpRequested )
						return;
					bStepUpRequested = true;
					DorteTor.Service.UserConstentsTutoralService svc = DorteTor.Service.UserConstentsTutoralService.Spawn();
					svc.Context.contents_type = (int)contentsType;
					svc.Request(true).OnSuccess(res =>
					{
						OnCompleteServerTutorialIntro( res.contentstutorial );
					})
					.OnErrorContinueWith(() => bStepUpRequested = false);
				}
				else
				{
					FlowNavigationHelper.Pop(this);
				}
				
			}
			else
			{
				SetActiveNextMark( false );
				enableUpdateStoryText = false;

				if( sqMakerAni != null && sqMakerAni.IsActive() )
					sqMakerAni.Kill();

				storyId = tbContentsTuto[storyProgressIndex].StoryId;
				npcAni = tbContentsTuto[storyProgressIndex].NpcAni;
				npcFaceId = tbContentsTuto[storyProgressIndex].NpcFace;

				SetNpc();

				textStory.text = string.Empty;
				textNpcName.gameObject.SetActive(false);

				SetTextStory();
			}
		}

		private void SetNpc()
		{
			// An animation value of "0" leaves the current NPC display untouched for this row.
			if(!string.Equals(npcAni, "0"))
			{
				canvasGroupNpc.alpha = 1;
				storyCharacter.SetDataForTutorial( npcFaceId, npcAni );
			}

		}

		private void SetTextStory()
		{
			string strStory = string.Empty;
			// A row whose storyId is zero or less gets empty text. Nothing is typed, the next mark
			// stays hidden, and the next tap moves on at once.
			if( 0 < storyId )
			{
				textNpcName.gameObject.SetActive(!string.Equals(npcAni, "0") );
				textNpcName.text = BF_Localization.Instance.GetText(string.Format("PartnerName_{0}", StoryCharacter.TUTORIAL_NPC_ID), eTextCategory.Partner);
				strStory = BF_Localization.Instance.GetText( string.Format( "TutorialStory_Contents_{0}_{1}", (int)contentsType, storyId ), eTextCategory.TutorialStory);
			}
			SetText( strStory );
			enableUpdateStoryText = true;
			// The index moves past the row now shown. After the last row it equals maxStoryCount,
			// so the next SetNextStory takes the completion path.
			storyProgressIndex++;
		}

		void Update()
		{
			if (!textStory.gameObject.activeSelf)
				return;

			if (!enableUpdateStoryText)
				return;

			// Unscaled time keeps typing while the time scale is zero. At most one character is
			// added per frame, after each storyTextSpeedTime delay.
			textWaitTimer += Time.unscaledDeltaTime;
			if (storyTextSpeedTime <= textWaitTimer && currentTextIndex < wholeText.Length)
			{
				// A skip takes effect once the current character delay has elapsed, and it shows
				// the full text at once.
				if (bSkipTextAni)
				{
					currentTextIndex = wholeText.Length;
					SetStoryText( wholeText );
				}	
				else
				{ 
					typeText += wholeText[currentTextIndex];
					textWaitTimer = 0f;
					currentTextIndex++;
					SetStoryText ( typeText );
				}
				
			}
		}
		/// <summary>
		/// <color> 태그가 분리 되지 않게 보정 값 추가로 넣음
		/// </summary>
		private void SetStoryText( string _text )
		{
			// Right after a "<" is typed, the loop copies characters until it reaches a ">" that
			// follows a later "<". For "a<b>c</b>", typing "a<" outputs "a<b>c</b>" whole, so
			// markup never shows half-written.
			if (_text[currentTextIndex - 1].ToString() == "<") 
			{
				var temp = false;
				for (var i = currentTextIndex; i < wholeText.Length; ++i) 
				{
					typeText += wholeText[i];
					_text = typeText;

					if ( wholeText[i].ToString() == "<" ) 
					{
						temp = true;
					} 
					else if( temp ) 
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
			if (textStory != null && !enableUpdateStoryText)
				return;

			// A fully shown row advances. A row still typing is finished instead: the skip flag is
			// set for Update, and the next mark appears right away.
			if (wholeText.Length <= currentTextIndex)
			{
				if ( autoProgressWaitTime == 0f )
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

		#region mark
		
		private void SetActiveNextMark( bool _isActive )
		{
			nextMarkObj.SetActive( _isActive );
		}
		#endregion
		public void OnBtnClose()
		{
			FlowNavigationHelper.Pop(this);
		}

		private void OnCompleteServerTutorialIntro(DorteTor.Service.Param.ContentsTutorialType contentTutoType)
		{
			var arr = BF_Singleton_MonoBehaviour<TutorialManager>.Instance.contentsTutorialList;
			// Copies the server's state for this content type into the TutorialManager entry with
			// the same contents_type, then closes the popup.
			arr.Find(x=>x.contents_type==contentTutoType.contents_type).contents_state = contentTutoType.contents_state;
			FlowNavigationHelper.Pop(this);
		}
	}
}
