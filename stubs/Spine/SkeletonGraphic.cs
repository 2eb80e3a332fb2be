// Spine runtime stand-in: SkeletonGraphic, a UI skeleton animation; Initialize does nothing, nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        public void Initialize(bool overwrite) { }
    }
}
