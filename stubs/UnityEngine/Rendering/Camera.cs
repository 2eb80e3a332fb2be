// Unity engine stand-in: Camera keeps its settings; Camera.main is the first enabled camera tagged "MainCamera",
// else the first enabled camera. Nothing is rendered.
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2 }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public bool allowMSAA { get; set; } = true;
        public RenderTexture targetTexture { get; set; }

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject go in Engine.AllObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c == null || !c.enabled) continue;
                    if (go.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }
    }
}
