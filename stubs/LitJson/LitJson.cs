// LitJson stand-in: this namespace only exists so the game's `using LitJson;` lines compile; nothing in src calls LitJson.
namespace LitJson { internal static class LitJsonMarker { } }
