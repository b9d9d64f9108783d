/// <summary>
/// Builds the queue-length upgrade record, QueueData, for the given station id.
/// </summary>
public class VIPInfoFactory : WaitingInfoCreator
{
    public override WaitingInfo CreateWaitingInfo(int _stationID)
    {
        return new QueueData(_stationID);
    }
}
