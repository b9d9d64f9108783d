/// <summary>
/// Wait is 0, so an unset BattleState reads as Wait.
/// </summary>
public enum BattleState
{
    Wait,       // 战斗前状态
    Game,       // 游戏时
    Pause,      // 暂停战斗
    WaitRevive, // 等待复活
    GameOver    // 游戏结束
}
