/// <summary>
/// 红包来源，即 HBConfig.sourceId：1-10 是 NORTETECMgr 的 REWARD_ID_*；离线红包不在原生列表中，
/// 无法按来源重新获取。
/// </summary>
public enum HBSourceType
{
    OfflineHB = 11,// 离线
}
