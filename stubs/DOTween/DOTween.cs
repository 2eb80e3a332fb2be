// DOTween stand-in: these namespaces only exist so the game's `using DG.Tweening...` lines compile; nothing in src calls DOTween.
namespace DG.Tweening { internal static class DOTweenMarker { } }
namespace DG.Tweening.Core { internal static class DOTweenCoreMarker { } }
namespace DG.Tweening.Plugins.Options { internal static class DOTweenOptionsMarker { } }
