/// <summary>
/// 速度数据工厂
/// </summary>
public class SpeedDataInfoFactory : BottomDataInfoCreator
{
    /// <summary>
    /// Called once per world index by BottomDataMgr.InitList.
    /// </summary>
    public override BottomDataInfo CreateBottomDataInfo(int _sceneID)
    {
        return new SpeedDataInfo(_sceneID);
    }
}
