// 等待区信息的工厂
public abstract class WaitingInfoCreator
{
    /// <summary>
    /// Each subclass returns a new upgrade record for the given station id.
    /// </summary>
    public abstract WaitingInfo CreateWaitingInfo(int _stationID);
}
