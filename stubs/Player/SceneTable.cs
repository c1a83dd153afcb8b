// The host's part, standing in for the Unity player: the scenes the game loads, as the objects at their
// root. Each scene holds its SceneController (the game initializes it) and the objects its code finds by
// name; the app's managers create themselves on first use. Scene objects are blank: what their fields
// and lookups ask for is made on demand (the title's terms view, which needs its panels, is shipped as JSON).
using System;
using System.Collections.Generic;
using System.Reflection;
using DorteTor;
using DorteTor.Data;
using UnityEngine;

namespace UnityPlayer
{
    public static class SceneTable
    {
        const string OverlayCanvas = "Canvas (System-Overlay)";
        const string MainCamera = "Main Camera";

        static readonly Dictionary<string, (Type controller, (string name, Type component)[] objects)> Scenes =
            new Dictionary<string, (Type, (string, Type)[])>
            {
                ["Title"] = (typeof(TitleSceneController), new[] { (OverlayCanvas, typeof(Canvas)) }),
                ["Lobby"] = (typeof(LobbySceneController), new[] { (MainCamera, typeof(Camera)), (OverlayCanvas, typeof(Canvas)) }),
                ["InGame"] = (typeof(InGame_SceneMain), new[]
                {
                    (MainCamera, typeof(Camera)),
                    ("fishParent", typeof(Transform)), ("predatorParent", typeof(Transform)),
                    ("CameraFightingTarget", typeof(Transform)), ("LandingLine", typeof(LineRenderer)),
                    ("CameraPosForFishLimitX", typeof(Transform)),
                }),
                ["FishTank"] = (typeof(FishTankSceneController), new[] { (MainCamera, typeof(Camera)) }),
                ["Partner"] = (typeof(Partner_SceneMain), new (string, Type)[0]),
            };

        public static void Build(string sceneName)
        {
            if (!Scenes.TryGetValue(sceneName, out var scene))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: not in the scene table");
                return;
            }
            foreach (var (name, component) in scene.objects)
            {
                var go = GameObject.CreateBlank(name);
                if (name == MainCamera) go.tag = "MainCamera";
                go.AddComponent(component);
            }
            var controller = GameObject.CreateBlank(sceneName).AddComponent(scene.controller);
            if (controller is LobbySceneController lobby)
                lobby.npc = Npcs(lobby.transform, TableData.Instance.Table<tb_Partner>().Count);
            foreach (var title in controller.GetComponentsInChildren<TitleViewController>(true))
            {
                MoreGamesView.SetValue(title, Resources.Load<GameObject>("Prefabs/0_Pool/UI/MoreSceneUI"));
                TermsView(title);
            }
            if (controller is TitleSceneController)
                Atlases();
            if (controller is InGame_SceneMain inGame)
                GameObject.CreateBlank("R_Hand_Dummy").transform.SetParent(inGame.rod.transform, false);
        }

        /// <summary>The title's atlas manager (kept across scenes): one blank atlas for each kind.</summary>
        static void Atlases()
        {
            var manager = GameObject.CreateBlank("AtlasManager").AddComponent<AtlasManager>();
            manager.AtlasList = new List<AtlasManager.AtlasObject>();
            foreach (AtlasManager.AtlasType type in Enum.GetValues(typeof(AtlasManager.AtlasType)))
                manager.AtlasList.Add(new AtlasManager.AtlasObject { Key = type.ToString(), Atlas = new UnityEngine.U2D.SpriteAtlas() });
        }

        /// <summary>The title's reference to the more-games view's prefab.</summary>
        static readonly FieldInfo MoreGamesView = typeof(TitleViewController).GetField("moregameObj", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>The title's terms view (Ui/Title/Popup_AgreeInfoObj, with its panels) in place of the blank one.</summary>
        static void TermsView(TitleViewController title)
        {
            var field = typeof(TitleViewController).GetField("agreeInfoObj", BindingFlags.Instance | BindingFlags.NonPublic);
            var blank = (Popup_AgreeInfoObj)field.GetValue(title);
            var view = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Ui/Title/Popup_AgreeInfoObj"), title.transform);
            view.name = blank.name;
            UnityEngine.Object.DestroyImmediate(blank.gameObject);
            field.SetValue(title, view.GetComponent<Popup_AgreeInfoObj>());
        }

        /// <summary>The lobby's partner NPCs, one for each partner of the game, each a model with its "Root" bone.</summary>
        static FF_NPCLobby[] Npcs(Transform parent, int count)
        {
            var npcs = new FF_NPCLobby[count];
            for (int i = 0; i < count; i++)
            {
                var go = GameObject.CreateBlank("npc" + i);
                go.transform.SetParent(parent, false);
                GameObject.CreateBlank("Root").transform.SetParent(go.transform, false);
                npcs[i] = go.AddComponent<FF_NPCLobby>();
            }
            return npcs;
        }
    }
}
