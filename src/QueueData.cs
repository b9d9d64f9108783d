/// <summary>
/// Defines the queue-length upgrade. It starts at attribute 4 with increment 1, base cost 280 and
/// max level 20, and reloads its level from "WaittingQueue" plus WorldID. Its description shows the
/// localized "More Human" label with GetAttribute().
/// </summary>
public class QueueData : WaitingInfo
{
    public QueueData(int _stationID) : base(_stationID)
    {
    }
    protected override void InitData()
    {
        defaultAttribute = 4;
        addAttribute = 1;
        defaultCost = 280;
        maxLevel = 20;
        StrDes = "Queue";
        desLogName = "line";
        WaitType = WaitType.Queue;
        saveKey = QUEUE_DATA;
        strIntroduce = "add max number of queue";
        m_dataLevel = LocalSave.GetInt(saveKey + WorldID, 0);
    }
    public override string GetAttributeDes()
    {
        return string.Format("{0} x{1}", RefLanguage.GetValue("More Human"), GetAttribute());
    }
    const string QUEUE_DATA = "WaittingQueue";
}
