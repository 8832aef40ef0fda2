// Stand-in for the Unity packages that the scripts use, written for this project: URP's Light2D,
// TextMeshPro's text, Cinemachine's virtual camera and AI Navigation's agent (a type only).
namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text;
    }
}

namespace Cinemachine
{
    public class CinemachineVirtualCamera : UnityEngine.Behaviour
    {
        public UnityEngine.Transform Follow;
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { }
}
