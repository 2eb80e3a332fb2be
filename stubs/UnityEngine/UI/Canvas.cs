// Unity engine stand-in: Canvas and CanvasGroup hold their values; a CanvasGroup that is not interactable makes
// the Selectables under it not interactable (Selectable.IsInteractable). Nothing is drawn. ICanvasRaycastFilter.
namespace UnityEngine
{
    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        float alphaValue = 1f;
        public float alpha { get { return alphaValue; } set { alphaValue = Mathf.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
