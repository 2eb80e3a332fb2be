using UnityEngine;

/// <summary>
/// 车轮悬挂: 由WheelCollider检测是否着地
/// </summary>
public class XWheelSuspension : MonoBehaviour
{
    public WheelCollider wCollider;
    public bool isTouchGround;
    public WheelHit hit;

    public float Radius
    {
        get { return wCollider.radius * transform.lossyScale.y; }
    }

    public void init(bool useOldPhysics, bool isAI)
    {
        wCollider = GetComponent<WheelCollider>();
    }

    /// <summary>
    /// 车轮碰撞体的半径取显示车轮的大小
    /// </summary>
    public void initSuspension(Transform wheel)
    {
        Renderer render = wheel.GetComponentInChildren<Renderer>();
        if (render != null)
        {
            wCollider.radius = render.bounds.extents.y / transform.lossyScale.y;
        }
    }

    void FixedUpdate()
    {
        if (wCollider != null)
        {
            isTouchGround = wCollider.GetGroundHit(out hit);
        }
    }
}
