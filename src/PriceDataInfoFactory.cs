/// <summary>
/// 价格数据工厂
/// </summary>
public class PriceDataInfoFactory : BottomDataInfoCreator
{
    /// <summary>
    /// Called once per world index by BottomDataMgr.InitList.
    /// </summary>
    public override BottomDataInfo CreateBottomDataInfo(int _sceneID)
    {
        return new PriceDataInfo(_sceneID);
    }
}
