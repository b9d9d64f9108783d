/// <summary>
/// 车数据工厂
/// </summary>
public class CarDataInfoFactory : BottomDataInfoCreator
{
    /// <summary>
    /// Called once per world index by BottomDataMgr.InitList.
    /// </summary>
    public override BottomDataInfo CreateBottomDataInfo(int _sceneID)
    {

        return new CarDataInfo(_sceneID);
    }
}
