using BaseFrame;
using UnityEngine;

namespace DorteTor
{
    /// <summary>
    /// The root of the Lobby scene: it holds the scene's boat, rod, water and partner NPCs, which
    /// LobbyViewController reads, and pushes the lobby page, then the "sub_page" the scene change
    /// asked for (the stage map or the master cup).
    /// </summary>
    public class LobbySceneController : SceneController
    {
        public Lobby_Boat boat;
        public FF_RodLobby rod;
        public Renderer waterRenderer;
        public FF_NPCLobby[] npc;

        public override void Initialize(Parameters parameters)
        {
            base.Initialize(parameters);

            FlowNavigationHelper.PushPage(ePageUi.Lobby_Ui, FlowNavigationHelper.SpawnParam());

            if (parameters != null && parameters.ContainsKey("sub_page"))
                FlowNavigationHelper.PushPage((ePageUi)parameters["sub_page"], FlowNavigationHelper.SpawnParam());
        }
    }
}
