// Stand-in for the Unity engine: EventTrigger (UnityEngine.EventSystems), with which a scene wires an object's drag
// to methods of the object's components in the Inspector (here their names: beginDrag, drag, endDrag). There is no
// touch screen here: the host (the Player) drags with "call path BeginDrag x", "call path Drag x" and
// "call path EndDrag", which move the pointer (Input.mousePosition) to screen x and call the wired method.
namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour
    {
        public string beginDrag;
        public string drag;
        public string endDrag;

        public void BeginDrag(float x) => Raise(beginDrag, x);

        public void Drag(float x) => Raise(drag, x);

        public void EndDrag() => Raise(endDrag, Input.mousePosition.x);

        void Raise(string method, float x)
        {
            if (!isActiveAndEnabled || string.IsNullOrEmpty(method)) return;
            Input.mousePosition = new Vector3(x, Input.mousePosition.y, Input.mousePosition.z);
            SendMessage(method, SendMessageOptions.DontRequireReceiver);
        }
    }
}
