/*
 * Shows short slide-in notices when mail is collected, and passes single-gift detail requests to a
 * separate view controller. PushMessage and PushAllMessage each spawn a pooled copy of their
 * template and reset it to the local origin. They then hand the data to that copy's view
 * controller and pass the copy to PlayMessageAnimation, which returns it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DorteTor;
using DorteTor.Data;
using DorteTor.Service;
using Param = DorteTor.Service.Param;
using PathologicalGames;

public class MailReceiveMessageSystem : MonoBehaviour
{
	[SerializeField] 
	private MailReceiveGiftBoxMessageViewController _receiveGiftBoxMessageVc;
	
	[SerializeField] 
	private Transform _messagePrefab;
	
	[SerializeField] 
	private Transform _allMessagePrefab;

	[SerializeField] 
	private SpawnPool _pool;
	
	/// <summary>
	/// The two templates stay in the scene only as sources for pooled copies, so they are hidden at
	/// start.
	/// </summary>
	private void Start()
	{
		_messagePrefab.gameObject.SetActive(false);
		_allMessagePrefab.gameObject.SetActive(false);
	}

	public void OpenGiftBoxMessage(BaseFrame.MailDataInfo _mailDataInfo)
	{
		_receiveGiftBoxMessageVc.Open(_mailDataInfo);
	}
	
	public void PushMessage(BaseFrame.MailDataInfo _mailDataInfo)
	{
		var instance = _pool.Spawn(this._messagePrefab);
		instance.transform.localPosition = Vector3.zero;
		var viewController = instance.GetComponent<MailReceiveMessageViewController>();
		viewController.SetData(_mailDataInfo);
		PlayMessageAnimation(instance);
	}

	public void PushAllMessage(Param.Currency recv_currencies, List<Param.Item> items, List<Param.PartnerInven> partnerInvens, int exp, List<Param.SupplyBox> supplyboxes)
	{
		var instance = _pool.Spawn(this._allMessagePrefab);
		var viewController = instance.GetComponent<MailReceiveAllMessageViewController>();
		instance.transform.localPosition = Vector3.zero;
		viewController.SetData(recv_currencies, items, partnerInvens, exp, supplyboxes);
		PlayMessageAnimation(instance);
	}
	
	private void PlayMessageAnimation(Transform messageInstance)
	{
		var rectTransform = messageInstance.rectTransform();
		// Parks the notice one width to the left. With a width of 400 it starts at x = -400,
		// slides to 0 in 0.2 s, holds for 1.5 s, slides to 400 in 0.2 s and then despawns, about
		// 1.9 s in all.
		rectTransform.anchoredPosition = new Vector2(-rectTransform.sizeDelta.x, rectTransform.anchoredPosition.y);

		var sq = DOTween.Sequence();
		sq.Append(rectTransform.DOLocalMoveX(0.0f, 0.2f));
		sq.Append(rectTransform.DOLocalMoveX(rectTransform.sizeDelta.x, 0.2f).SetDelay(1.5f).OnComplete(() =>
		{ 
			_pool.Despawn(messageInstance);
		}));
		sq.Play();
	}
}
