/*=========================================================
 * History
 * ■ Create : 2022.05.05
 *=========================================================*/

using BaseFrame;

namespace DorteTor
{
    /// <summary>
    /// Adds nothing to the base scene. Initialize only forwards its parameters to SceneController.
    /// </summary>
    public class Partner_SceneMain : SceneController
    {
        public override void Initialize(Parameters parameters)
        {
            base.Initialize(parameters);
        }
    }
}
