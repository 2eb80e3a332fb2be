// FxPro stand-in: BloomPro, the camera's bloom and lens dirt; it keeps its settings, nothing is drawn.
using UnityEngine;

public class BloomPro : MonoBehaviour
{
    public float LensDirtIntensity;

    public void Init(bool searchForNonDepthmapAlphaObjects)
    {
    }
}
