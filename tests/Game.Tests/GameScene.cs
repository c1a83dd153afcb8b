using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Runtime.CompilerServices;
using BaseFrame;
using DorteTor;
using DorteTor.Service.Param;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A clean start for the screen tests: a fresh save folder, the master data loaded through the
// app's loading, fresh view models; at the end every live object goes and the scene hook is reset.
public abstract class GameScene : IDisposable
{
    class Stepper : ILoadingStepper
    {
        public bool Finished;
        public void StartLoading() { }
        public void SetLoadingStep(float value) { }
        public void FinishLoading() { Finished = true; }
    }

    /// <summary>A part of a view: the field the prefab fills.</summary>
    protected static T Part<T>(object view, string field) =>
        (T)view.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);

    protected static string SourceResources([CallerFilePath] string here = "") =>
        Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "src", "Resources"));

    protected GameScene()
    {
        Resources.RootPath = SourceResources();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("tui").FullName;
        PlayerPrefs.DeleteAll();
        SceneManager.SceneBuilder = UnityPlayer.SceneTable.Build;

        typeof(BF_Singleton<BF_DataManager>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        BF_App app = BF_App.Instance;
        app.isStartUpdateData = true;
        var stepper = new Stepper();
        app.StartCoroutine(app.LoadDataAsync(stepper));
        PlayerLoop.RunUntilIdle(30f);
        Assert.True(stepper.Finished);
        GameIoc.InstallViewModel();

        // The title scene's atlas manager (kept across scenes), whose list the scene fills: one atlas for each kind.
        AtlasManager.Instance.AtlasList = new List<AtlasManager.AtlasObject>();
        foreach (AtlasManager.AtlasType type in Enum.GetValues(typeof(AtlasManager.AtlasType)))
            AtlasManager.Instance.AtlasList.Add(new AtlasManager.AtlasObject { Key = type.ToString(), Atlas = new UnityEngine.U2D.SpriteAtlas() });
    }

    /// <summary>What the lobby reply gives a player who can fish: a partner, hooks, the four pieces of gear, tanks.</summary>
    /// <summary>A new account on the server's stand-in, made as the title makes it.</summary>
    protected static void NewAccount()
    {
        var account = DorteTor.Service.NewAccountService.Spawn();
        account.Context.id = account.Context.platform_id = "device-1";
        account.Context.nickname = "angler";
        account.Request(false);
        PlayerLoop.RunUntilIdle(5f);
    }

    protected static void FillPlayer()
    {
        GameIoc.PlayerViewModel.UpdatePlayer(new DorteTor.Service.Param.Player { nickname = "tester", level = 1, tier = 1, coin = 1000, pearl = 100, hook = 30, bag_size = 50 });
        GameIoc.PartnerViewModel.UpdatePartnerInfo(new PartnerStatus { partner_idx = 70001, level = 1, selected = true, active_buffs = new List<int>(), auto_buffs = new List<int>() });
        var items = new List<Item>();
        int uid = 1;
        foreach (int index in new[] { 1101, 2101, 3101, 4101 })
            items.Add(new Item { idx = uid++, item_idx = index, item_type = index / 1000, count = 1, durability = 100, is_equip = true });
        GameIoc.InventoryViewModel.UpdateItems(items);
        GameIoc.ViewModel.GetInstance<FishTankViewModel>().UpdateFishTanks(new List<Aquarium> { new Aquarium { aquarium_idx = 1, is_represent = true, slot_count = 10 } });
    }

    /// <summary>Answers each request of the game on the port of the server setting with the reply of its path.</summary>
    protected sealed class Server : IDisposable
    {
        HttpListener _listener;
        public readonly List<string> Paths = new List<string>();

        public Server(Dictionary<string, object> replies)
        {
            var setting = JObject.Parse(File.ReadAllText(Path.Combine(Resources.RootPath, "ServerSetting.json")));
            string prefix = setting.Value<string>("gameServerUrl").TrimEnd('/') + "/";
            for (int tries = 0; ; tries++)
            {
                _listener = new HttpListener();
                _listener.Prefixes.Add(prefix);
                try { _listener.Start(); break; }
                catch (HttpListenerException) when (tries < 60) { Thread.Sleep(500); }
            }
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); } catch { return; }
                    string path = context.Request.Url.AbsolutePath;
                    lock (Paths) Paths.Add(path);
                    byte[] body = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(replies.TryGetValue(path, out var reply) ? reply : new { code = 9999 }));
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() => _listener.Close();
    }

    public void Dispose()
    {
        SceneManager.SceneBuilder = name => { };
        SceneManager.LoadScene("Empty");
        PlayerLoop.RunFrame();
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            if (go && go.transform.parent == null)
                UnityEngine.Object.DestroyImmediate(go);
        PlayerLoop.RunFrame();
    }
}
