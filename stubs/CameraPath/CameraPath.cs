// Camera Path Animator stand-in: CameraPath holds the path's call events (a method sent to a target, or to the path's
// own object, at a percentage of the path); CameraPathAnimator plays through its animationTime on the engine loop,
// sends the events it passes and stops at the end. Nothing is moved along the path.
using System.Collections.Generic;
using UnityEngine;

public class CameraPathEvent
{
    public float percent;
    public string methodName;
    public GameObject target;
}

public class CameraPath : MonoBehaviour
{
    public List<CameraPathEvent> eventList = new List<CameraPathEvent>();
}

[RequireComponent(typeof(CameraPath))]
public class CameraPathAnimator : MonoBehaviour
{

    public float animationTime = 10f;
    float percentage;
    bool playing;

    public void Play() { playing = true; }
    public void Seek(float value) { percentage = Mathf.Clamp01(value); }

    void Update()
    {
        if (!playing) return;
        float before = percentage;
        percentage = animationTime <= 0f ? 1f : Mathf.Clamp01(percentage + Time.deltaTime / animationTime);
        CameraPath path = GetComponent<CameraPath>();
        if (path != null)
            foreach (CameraPathEvent e in path.eventList.ToArray())
                if ((e.percent > before && e.percent <= percentage) || (before == 0f && e.percent <= 0f))
                    (e.target != null ? e.target : gameObject).SendMessage(e.methodName);
        if (percentage < 1f) return;
        playing = false;
    }
}
