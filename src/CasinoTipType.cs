/// <summary>
/// 对赌活动的提示: 确认退出, 钱不够, 对手逃跑, 对手钱不够
/// </summary>
public enum CasinoTipType
{
    ExitConfirm,
    Nomoney,
    OpponentEscape,
    OpponentNomoey
}
