// Stand-in for the Unity engine: the camera, sprites and texts. Nothing is drawn; the example prints
// what these hold. The screen is 800x600 pixels, 60 pixels a world unit, its centre at the camera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public const float Width = 800, Height = 600, PixelsPerUnit = 60;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position +
            new Vector3((position.x - Width / 2) / PixelsPerUnit, (position.y - Height / 2) / PixelsPerUnit, position.z);

        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(position), Vector3.forward);
    }

    // A blank placeholder with a name: the art is missing.
    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}
