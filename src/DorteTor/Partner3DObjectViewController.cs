/*
 * OnEnable shows the partner selected now, then subscribes to the two MessageBroker messages.
 * OnDisable drops both subscriptions and hands the character back to CharacterManager.
 * SetCharacter releases the previous character before it borrows the next one, so the anchor never
 * holds two.
 */
using System;
using UniRx;
using UnityEngine;
using BaseFrame;

namespace DorteTor
{
	/// <summary>
	/// The selected partner's 3D character in the partner room. It borrows the character under its
	/// anchor, plays the animation the popups ask for and swaps the character when the partner
	/// changes.
	/// </summary>
	public class Partner3DObjectViewController : MonoBehaviour
	{
		public class ChangeAnimationMessage
		{
			public BF_Enum.eNpcAniValue AniValue;
		}

		public class ChangePartnerMessage
		{
		}

		[SerializeField] private Transform _characterAnchor;

		private CharacterSystem _character;
		private Animator _animator;
		private IDisposable _aniDisposable;
		private IDisposable _partnerDisposable;

		private void OnEnable()
		{
			SetCharacter();
			_aniDisposable = MessageBroker.Default.Receive<ChangeAnimationMessage>().Subscribe(msg => PlayAnimation(msg.AniValue));
			_partnerDisposable = MessageBroker.Default.Receive<ChangePartnerMessage>().Subscribe(_ => SetCharacter());
		}

		private void OnDisable()
		{
			_aniDisposable.DisposeSafe();
			_partnerDisposable.DisposeSafe();
			ReleaseCharacter();
		}

		private void SetCharacter()
		{
			// Releasing first means that when no partner is selected, the anchor is left empty.
			ReleaseCharacter();
			PartnerDesc partner = GameIoc.PartnerViewModel.GetSelectedPartner();
			if (partner == null)
				return;

			_character = CharacterManager.Instance.GetCharaterAncherTrans(partner.PartnerIndex);
			_character.transform.SetParentLocalReset(_characterAnchor);
			_animator = _character.BaseObject.GetComponent<Animator>();
			PlayAnimation(BF_Enum.eNpcAniValue.stand_basic_loop);
		}

		private void ReleaseCharacter()
		{
			if (_character != null)
			{
				CharacterManager.Instance.ReturnCharacter(_character);
				_character = null;
				_animator = null;
			}
		}

		private void PlayAnimation(BF_Enum.eNpcAniValue _value)
		{
			if (_animator != null)
			{
				// The Animator state played is the enum value's name, e.g. "stand_basic_loop".
				// Before any character is set, the request is ignored.
				_animator.Play(_value.ToString());
			}
		}
	}
}
