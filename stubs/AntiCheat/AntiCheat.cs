// Anti-Cheat Toolkit (CodeStage) stand-in: this namespace only exists so the game's `using CodeStage.AntiCheat.ObscuredTypes;` lines compile; nothing in src calls it.
namespace CodeStage.AntiCheat.ObscuredTypes { internal static class AntiCheatMarker { } }
