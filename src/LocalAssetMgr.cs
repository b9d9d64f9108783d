/*
 * Loads UI sprites and materials from Resources by building a path from the given names.
 */
using UnityEngine;

/// <summary>
/// 本地资源加载：UI 图片和材质。
/// </summary>
public class LocalAssetMgr : Singleton<LocalAssetMgr>
{
    public Sprite Load_UISprite(string atlas, string name)
    {
        // For example, atlas "Icon" and name "gold" load "Icon/gold". Resources.Load returns null
        // when nothing is at that path.
        return Resources.Load<Sprite>(atlas + "/" + name);
    }

    public Material Load_Material(string name)
    {
        // Materials are always looked up under the Materials folder.
        return Resources.Load<Material>("Materials/" + name);
    }
}
