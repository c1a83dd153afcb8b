// Stand-in for the game server: listens on the address of the game's server setting and routes each
// service's Url to its handler.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using DorteTor.Service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Program
	{
		private const int LOG_LENGTH = 300;
		private static readonly Dictionary<string, Func<string, ResponseContextBase>> _routes = new Dictionary<string, Func<string, ResponseContextBase>>();

		public static Uri ServerUri;
		/// <summary>The file the player is kept in between runs (the second argument); none keeps it in memory only.</summary>
		public static string StateFile;

		public static int Main(string[] args)
		{
			GameData.ResourcesDir = args.Length > 0 ? args[0] : FindResources();
			if (GameData.ResourcesDir == null)
			{
				Console.Error.WriteLine("src/Resources not found; give its path as the argument");
				return 1;
			}
			JObject setting = JObject.Parse(File.ReadAllText(Path.Combine(GameData.ResourcesDir, "ServerSetting.json")));
			ServerUri = new Uri((string)setting["gameServerUrl"]);
			StateFile = args.Length > 1 ? args[1] : null;
			if (StateFile != null && File.Exists(StateFile))
				PlayerState.Load(File.ReadAllText(StateFile));

			AccountHandlers.Register();
			LobbyHandlers.Register();
			FishingHandlers.Register();
			ShopHandlers.Register();
			InventoryHandlers.Register();
			FishTankHandlers.Register();
			PartnerHandlers.Register();
			MissionHandlers.Register();
			MailHandlers.Register();
			RankingHandlers.Register();
			MasterCupHandlers.Register();
			ReportUnrouted();

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(string.Format("http://{0}:{1}/", ServerUri.Host, ServerUri.Port));
			listener.Start();
			Console.Error.WriteLine("game server stand-in on " + ServerUri);
			while (listener.IsListening)
				Answer(listener.GetContext());
			return 0;
		}

		/// <summary>
		/// The handler of the service's Url; without an account every service but the sign-in ones
		/// answers 1101.
		/// </summary>
		public static void Route<TService, TRequest>(Func<TRequest, ResponseContextBase> _handler, bool _needsAccount = true)
			where TService : ProtocolServiceBase, new()
			where TRequest : RequestContextBase, new()
		{
			_routes[new TService().GetUrl()] = body =>
			{
				if (_needsAccount && !PlayerState.hasAccount)
					return new ResponseContextBase { code = Codes.NoAccount };
				TRequest request = string.IsNullOrEmpty(body) ? null : JsonConvert.DeserializeObject<TRequest>(body);
				return _handler(request ?? new TRequest());
			};
		}

		/// <summary>A handler's draws: seeded from GAME_RANDOM_SEED when it is set (the tests set it, so that a run repeats), else at random.</summary>
		public static Random NewRandom()
		{
			return int.TryParse(Environment.GetEnvironmentVariable("GAME_RANDOM_SEED"), out int seed) ? new Random(seed) : new Random();
		}

		public static T Refuse<T>(int _code) where T : ResponseContextBase, new()
		{
			return new T { code = _code };
		}

		private static void Answer(HttpListenerContext _context)
		{
			string path = _context.Request.Url.AbsolutePath;
			string body;
			using (StreamReader reader = new StreamReader(_context.Request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();

			Func<string, ResponseContextBase> handler;
			string reply = null;
			if (_routes.TryGetValue(path, out handler))
			{
				try
				{
					ResponseContextBase response = handler(body);
					if (response.code == 0)
						response.code = Codes.Success;
					reply = JsonConvert.SerializeObject(response);
					if (StateFile != null)
						File.WriteAllText(StateFile, PlayerState.Save());
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(path + " : " + e);
					_context.Response.StatusCode = 500;
				}
			}
			else
			{
				_context.Response.StatusCode = 404;
			}
			string logged = reply ?? _context.Response.StatusCode.ToString();
			Console.Error.WriteLine(path + " " + body + " -> " + (logged.Length > LOG_LENGTH ? logged.Substring(0, LOG_LENGTH) + "..." : logged));

			byte[] bytes = Encoding.UTF8.GetBytes(reply ?? string.Empty);
			_context.Response.ContentType = "application/json";
			_context.Response.ContentLength64 = bytes.Length;
			_context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			_context.Response.Close();
		}

		private static string FindResources()
		{
			for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
			{
				string path = Path.Combine(dir.FullName, "src", "Resources");
				if (File.Exists(Path.Combine(path, "ServerSetting.json")))
					return path;
			}
			return null;
		}

		private static void ReportUnrouted()
		{
			Type[] types;
			try
			{
				types = typeof(ProtocolServiceBase).Assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				types = e.Types;
			}
			foreach (Type type in types)
			{
				if (type == null || type.IsAbstract || !typeof(ProtocolServiceBase).IsAssignableFrom(type))
					continue;
				string url = ((ProtocolServiceBase)Activator.CreateInstance(type)).GetUrl();
				if (!_routes.ContainsKey(url))
					Console.Error.WriteLine("no handler for " + url + " (" + type.Name + ")");
			}
		}
	}
}
