// Stand-in for Unity's Camera and Canvas, not the engine: an orthographic camera's size, aspect (the
// screen's) and background colour; Camera.main is the first enabled camera on an active object.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 1f);

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public static Camera main
        {
            get { return EngineHost.components.OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy); }
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }
}
