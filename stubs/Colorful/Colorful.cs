// Colorful image effects stand-in (CC_*, as the project modified them): the camera filters keep the values that the
// car camera sets and tweens; nothing is drawn.
using UnityEngine;

public class CC_RadialBlur : MonoBehaviour
{
    public float amount;
    public float time;
    public float maxAmount;

    // the project's tweened property: the blur amount
    public float amountNum { get { return amount; } set { amount = value; } }
}

public class CC_PhotoFilter : MonoBehaviour
{
    public float density;
}

public class CC_Grayscale : MonoBehaviour
{
    public float amount;
}
