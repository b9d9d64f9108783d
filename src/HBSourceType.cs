/// <summary>
/// 红包来源，即 HBConfig.sourceId：1-10 与 NORTETECMgr 的 REWARD_ID_* 相同；离线红包不在原生列表中，
/// 无法按来源重新获取。
/// </summary>
public enum HBSourceType
{
    Airdrop = 1,   // 飞行红包
    UpLefter = 2,  // 左上
    UpRighter = 3, // 右上
    Dragon = 4,    // 龙
    Props = 5,     // 道具
    ClickUI = 6,   // 点击
    Level = 7,     // 升级
    Float = 8,     // 浮动红包
    Car = 9,       // 车
    Luck = 10,     // 幸运
    OfflineHB = 11,// 离线
}
