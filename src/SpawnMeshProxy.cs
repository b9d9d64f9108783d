/*
 * Caches the MeshFilter of the first child in Awake and exposes it read-only; a missing filter is
 * only logged, leaving CurMeshFilter null.
 */
using UnityEngine;

/// <summary>
/// 存储MeshFilter便于赋值MeshRenderer
/// </summary>
public class SpawnMeshProxy :MonoBehaviour
{
    #region 参数
    
    // MeshFilter
    private MeshFilter meshFilter; // 新加入的MeshFilter
    public MeshFilter CurMeshFilter
    {
        get { return meshFilter; }
    }
    
    #endregion
    
    #region 生命周期

    private void Awake()
    {
        meshFilter = transform.GetChild(0).GetComponent<MeshFilter>();
        if (meshFilter == null)
        {
            Debug.LogError("Mesh Filter is null : " + this.name);
        }
    }
    #endregion

}
