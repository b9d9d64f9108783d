/// <summary>
/// Builds a Customers upgrade record for the given station id.
/// </summary>
public class CustomersInfoFactory : WaitingInfoCreator
{
    public override WaitingInfo CreateWaitingInfo(int _stationID)
    {
        return new Customers(_stationID);
    }
}
