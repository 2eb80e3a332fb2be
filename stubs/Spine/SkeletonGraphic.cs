// Spine runtime stand-in: SkeletonGraphic, a UI skeleton animation; Initialize only marks it set up, nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        public bool IsValid { get; private set; }

        public void Initialize(bool overwrite) { IsValid = true; }
    }
}
