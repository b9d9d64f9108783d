/// <summary>
/// Values follow declaration order: Move is 0, Scale is 1.
/// </summary>
public enum AdaptType
{
    Move,   //移动
    Scale,  //调整缩放 
}
