// UI effects asset stand-in: text colour effects that are only switched on and off; nothing is drawn.
using UnityEngine;

namespace UiEffect
{
    public class GradientColor : MonoBehaviour
    {
    }

    public class BlendColor : MonoBehaviour
    {
    }
}
