/// <summary>
/// Builds a Capacity upgrade record for the given station id.
/// </summary>
public class CapacityInfoFactory : WaitingInfoCreator
{
    public override WaitingInfo CreateWaitingInfo(int _stationID)
    {
        return new Capacity(_stationID);
    }
}
