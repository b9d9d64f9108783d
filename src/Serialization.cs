/*
 * Wraps a List<T> in an object with one serializable field, target, which ToList returns as it is.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// JsonUtility 不能直接序列化 List，用它包一层。
/// </summary>
[Serializable]
public class Serialization<T>
{
    public List<T> target;

    public Serialization(List<T> target)
    {
        this.target = target;
    }

    public List<T> ToList()
    {
        return target;
    }
}
