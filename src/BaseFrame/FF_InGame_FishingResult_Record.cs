using System.Collections;
using DorteTor;
using DorteTor.Service.Param;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace BaseFrame
{
	/// <summary>
	/// A record box of the fishing result: the world or friend record of the fish (holder, country,
	/// length), or in a master cup a ranking row (rank, holder, score), with the holder's picture.
	/// An empty record shows dashes.
	/// </summary>
	public class FF_InGame_FishingResult_Record : MonoBehaviour
	{
		[SerializeField] private Text textRank;
		[SerializeField] private Text textNickName;
		[SerializeField] private Text textRecord;
		[SerializeField] private RawImage imageCountry;
		[SerializeField] private RawImage imagePlayer;

		public void SetData(FishRecord _record)
		{
			textRank.text = string.Empty;
			if (_record == null)
			{
				SetEmpty();
				return;
			}

			textNickName.text = _record.nickname;
			textRecord.text = string.Format("{0:F2}{1}", BF_Util.ConvertUnitFishSize(_record.fish_length), BF_Singleton<BF_DataManager>.Instance.distanceUnitType);
			SetCountry(_record.lang);
		}

		public void SetDataMasterCup(Ranking _ranking)
		{
			if (_ranking == null)
			{
				textRank.text = "-";
				SetEmpty();
				return;
			}

			textRank.text = _ranking.rank.ToString();
			textNickName.text = _ranking.nickname;
			// A big fish cup's score is the length in hundredths, shown as the in-game ranking list shows it.
			textRecord.text = BF_Singleton<BF_DataManager>.Instance.masterCupType == BF_Enum.eMasterCupType.BIG_FISH
				? string.Format("{0:F2}{1}", BF_Util.ConvertUnitFishSize(_ranking.score * 0.01f), BF_Singleton<BF_DataManager>.Instance.distanceUnitType)
				: _ranking.score.ToString();
			SetCountry(_ranking.lang);
		}

		private void SetEmpty()
		{
			textNickName.text = "-";
			textRecord.text = "-";
			imageCountry.gameObject.SetActive(false);
		}

		private void SetCountry(string _lang)
		{
			imageCountry.gameObject.SetActive(true);
			imageCountry.texture = BF_Singleton_MonoBehaviour<BF_App>.Instance.GetTextureIconFlag(_lang);
		}

		public void SetMyImage()
		{
			SetPlayerImage(MonoBehaviourSingleton<PlatformService>.Instance.Game.PlayerImageUrl);
		}

		/// <summary>
		/// Without a picture (no address, or the download failed) the image is transparent.
		/// </summary>
		public void SetPlayerImage(string _imageUrl)
		{
			imagePlayer.color = Color.clear;
			if (!string.IsNullOrEmpty(_imageUrl))
			{
				StartCoroutine(GetTexture(_imageUrl));
			}
		}

		private IEnumerator GetTexture(string _url)
		{
			UnityWebRequest www = UnityWebRequestTexture.GetTexture(_url);
			yield return www.SendWebRequest();
			if (!www.isNetworkError && !www.isHttpError)
			{
				imagePlayer.texture = DownloadHandlerTexture.GetContent(www);
				imagePlayer.color = Color.white;
			}

			www.DisposeSafe();
		}
	}
}
