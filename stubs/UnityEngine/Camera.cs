// Stand-in for UnityEngine's Camera (the Unity engine is not here): renders nothing; projects points as an orthographic
// camera at its transform, looking down its local +z, onto its viewport rect of the screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public bool isOrthoGraphic { get { return orthographic; } }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

        // x, y in 0..1 across this camera's rect; z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(0.5f + local.x / (2f * orthographicSize * aspect), 0.5f + local.y / (2f * orthographicSize), local.z);
        }

        // In pixels from the bottom left of the screen.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect r = rect;
            return new Vector3((r.x + v.x * r.width) * Screen.width, (r.y + v.y * r.height) * Screen.height, v.z);
        }
    }
}
