// Replacement for the iTween asset: only FloatUpdate, which src/UIFadeImage.cs calls, moving a value a share of the
// way to its target each frame.
using UnityEngine;

public class iTween : MonoBehaviour
{
    public static float FloatUpdate(float currentValue, float targetValue, float speed)
    {
        return currentValue + (targetValue - currentValue) * speed * Time.deltaTime;
    }
}
