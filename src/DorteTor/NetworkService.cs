using System;
using System.Collections;
using System.Text;
using BaseFrame;
using DorteTor.Service;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace DorteTor
{
	/// <summary>
	/// Sends a service's Context as JSON by POST to the server address plus the service's Url and
	/// completes its WaitForResponse: Success on code 1000, Error on any other code or when no
	/// reply arrives. The addresses come from Resources/ServerSetting.
	/// </summary>
	public class NetworkService : BF_Singleton_MonoBehaviour<NetworkService>
	{
		public enum eServerType
		{
			Dev,
			Live,
		}

		private class ServerSetting
		{
			public eServerType serverType;
			public string statusServerUrl;
			public string gameServerUrl;
		}

		private const string SETTING_PATH = "ServerSetting";

		public event Action<ResponseContextBase> OnPreSuccess;

		private ServerSetting _setting;
		private int _indicatorCount;

		public eServerType _eServerType { get { return Setting.serverType; } }

		private ServerSetting Setting
		{
			get
			{
				if (_setting == null)
					_setting = JsonConvert.DeserializeObject<ServerSetting>(Resources.Load<TextAsset>(SETTING_PATH).text);
				return _setting;
			}
		}

		public static WaitForResponse<T, R> Request<T, R>(T _service, RequestContextBase _context, bool _showIndicator)
			where T : ProtocolServiceBase
			where R : ResponseContextBase, new()
		{
			WaitForResponse<T, R> wait = new WaitForResponse<T, R>();
			Instance.StartCoroutine(Instance.CoRequest(_service, _context, _showIndicator, wait));
			return wait;
		}

		/// <summary>
		/// Shows the protocol result's text in a one-button popup; _didOk runs when it is closed.
		/// </summary>
		public static void DefaultErrorHandler(int _code, Action _didOk = null)
		{
			string msg = BF_Singleton<BF_Localization>.Instance.GetProtocolResult(_code);
			BF_PopupManager.Open(ePopupType.ButtonType1, msg, string.Empty, _didOk);
		}

		public static void DefaultErrorHandler(ResponseContextBase _res, Action _didOk = null)
		{
			DefaultErrorHandler(_res.code, _didOk);
		}

		/// <summary>
		/// Live: the status service asks the status server, the others the game server that its
		/// reply named (BF_App.serverUrl). Otherwise every service asks the game server of the
		/// setting.
		/// </summary>
		private string GetServerUrl(ProtocolServiceBase _service)
		{
			if (Setting.serverType != eServerType.Live)
				return Setting.gameServerUrl;
			if (_service is ServiceStatusService)
				return Setting.statusServerUrl;
			return "http://" + BF_App.Instance.serverUrl;
		}

		private IEnumerator CoRequest<T, R>(T _service, RequestContextBase _context, bool _showIndicator, WaitForResponse<T, R> _wait)
			where T : ProtocolServiceBase
			where R : ResponseContextBase, new()
		{
			if (_showIndicator)
				SetIndicator(true);

			R response = null;
			string url = GetServerUrl(_service) + _service.GetUrl();
			using (UnityWebRequest www = new UnityWebRequest(url, "POST"))
			{
				www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(_context)));
				www.downloadHandler = new DownloadHandlerBuffer();
				www.SetRequestHeader("Content-Type", "application/json");

				yield return www.SendWebRequest();

				if (!www.isNetworkError && !string.IsNullOrEmpty(www.downloadHandler.text))
				{
					try
					{
						response = JsonConvert.DeserializeObject<R>(www.downloadHandler.text);
					}
					catch (JsonException e)
					{
						Debug.LogWarning(url + " : " + e.Message);
					}
				}

				if (response == null)
				{
					Debug.LogWarning(url + " : " + www.error);
					response = new R();
					response.code = (int)ProtocolResultCode.ErrNetConnect;
				}
			}

			if (_showIndicator)
				SetIndicator(false);

			if (response.code == (int)ProtocolResultCode.Success)
			{
				if (OnPreSuccess != null)
					OnPreSuccess(response);
				_wait.Success(response);
			}
			else
			{
				_wait.Error(response);
				// A refusal that the caller doesn't handle itself gets the protocol result's popup.
				if (_wait.HasErrorCallback() == false)
					DefaultErrorHandler(response);
			}
			_wait.Done();

			ProtocolServicePool.Despawn(_service);
		}

		/// <summary>
		/// Counts the requests that asked for the indicator, so it hides when the last one ends.
		/// </summary>
		private void SetIndicator(bool _show)
		{
			_indicatorCount += _show ? 1 : -1;
			if (_show && _indicatorCount == 1)
				BF_UiManager.Instance.SetLoading(true);
			else if (!_show && _indicatorCount == 0)
				BF_UiManager.Instance.SetLoading(false);
		}
	}
}
