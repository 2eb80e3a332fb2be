/// <summary>
/// AI车手在比赛中的角色, 决定动态调整的参数 (XCarController.dynamticAdjustAIArguments)
/// </summary>
public enum AiType
{
    Advanced,
    Middle,
    Lowest,
    Follower
}
