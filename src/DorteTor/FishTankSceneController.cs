/*
 * Scene entry point that, after base initialization, pushes the fish tank page with a freshly
 * spawned navigation parameter.
 */
using UnityEngine;
using BaseFrame;

namespace DorteTor
{
    public class FishTankSceneController : SceneController
    {
        public override void Initialize(Parameters parameters)
        {
            base.Initialize(parameters);
            
            var param = FlowNavigationHelper.SpawnParam();
            FlowNavigationHelper.PushPage(ePageUi.FishTank_Ui, param);
        }
    }
}
