/// <summary>
/// 教学步骤编号：值与 TeachMgr 的常量一致（等待区的教学即第 5 步）。
/// </summary>
public enum TeachType
{
    wait = TeachMgr.TEACH_FABRIC, // 等待区
}
