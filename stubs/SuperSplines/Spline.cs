// SuperSplines stand-in: Spline, the road's centre line through its child nodes in order, closed into a loop.
// Positions go straight from node to node; a parameter of 0..1 is the share of the whole length.
// findPointDisY is the project's own addition: the height window for finding the nearest path node.
using UnityEngine;

public class Spline : MonoBehaviour
{
    public static float findPointDisY;

    Vector3[] points()
    {
        Vector3[] ps = new Vector3[transform.childCount + 1];
        for (int i = 0; i < transform.childCount; i++)
        {
            ps[i] = transform.GetChild(i).position;
        }
        ps[ps.Length - 1] = ps[0];
        return ps;
    }

    public float Length
    {
        get { return length(points()); }
    }

    static float length(Vector3[] ps)
    {
        float len = 0f;
        for (int i = 1; i < ps.Length; i++)
        {
            len += Vector3.Distance(ps[i - 1], ps[i]);
        }
        return len;
    }

    // the segment that holds the parameter, and how far along it
    static int segment(Vector3[] ps, float param, out float t)
    {
        float dis = Mathf.Repeat(param, 1f) * length(ps);
        t = 0f;
        for (int i = 1; i < ps.Length; i++)
        {
            float len = Vector3.Distance(ps[i - 1], ps[i]);
            if (dis <= len && len > 0f)
            {
                t = dis / len;
                return i;
            }
            dis -= len;
        }
        return ps.Length - 1;
    }

    static Vector3 position(Vector3[] ps, float param)
    {
        float t;
        int i = segment(ps, param, out t);
        return Vector3.Lerp(ps[i - 1], ps[i], t);
    }

    public Vector3 GetPositionOnSpline(float param)
    {
        if (transform.childCount == 0)
        {
            return transform.position;
        }
        return position(points(), param);
    }

    public Quaternion GetOrientationOnSpline(float param)
    {
        if (transform.childCount < 2)
        {
            return transform.rotation;
        }
        Vector3[] ps = points();
        float t;
        int i = segment(ps, param, out t);
        return Quaternion.LookRotation(ps[i] - ps[i - 1], Vector3.up);
    }

    // samples start..end every step, then narrows around the closest sample once per iteration
    public float GetClosestPointParam(Vector3 point, int iterations, float start = 0f, float end = 1f, float step = 0.01f)
    {
        if (transform.childCount == 0)
        {
            return start;
        }
        Vector3[] ps = points();
        float best = start;
        float bestDis = float.MaxValue;
        for (int n = 0; n <= iterations; n++)
        {
            for (float p = start; p <= end; p += step)
            {
                float dis = (position(ps, p) - point).sqrMagnitude;
                if (dis < bestDis)
                {
                    bestDis = dis;
                    best = p;
                }
            }
            start = Mathf.Max(0f, best - step);
            end = Mathf.Min(1f, best + step);
            step *= 0.1f;
        }
        return best;
    }
}
