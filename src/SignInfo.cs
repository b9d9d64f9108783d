/// <summary>
/// 一天的签到数据：配置行与当前状态（由 SignMgr 刷新）。
/// </summary>
public class SignInfo
{
    public RefSign refSign;
    public SignState signState = SignState.SignLock;

    public SignInfo(RefSign _refSign)
    {
        refSign = _refSign;
    }
}
