using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 工具方法：图片、颜色、时间格式、随机和曲线。
/// </summary>
public class ToolMgr : Singleton<ToolMgr>
{
    /// <summary>
    /// Sets the sprite atlas/spriteName on img; setNativeSize resizes the image to the sprite.
    /// </summary>
    public static void SetSprite(Image img, string spriteName, string atlas = "UI", bool setNativeSize = true)
    {
        img.sprite = Singleton<LocalAssetMgr>.Instance.Load_UISprite(atlas, spriteName);
        if (setNativeSize)
        {
            img.SetNativeSize();
        }
    }

    /// <summary>
    /// "RRGGBB" or "RRGGBBAA", with or without a leading #; alpha defaults to FF.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        hex = hex.TrimStart('#');
        float r = Convert.ToInt32(hex.Substring(0, 2), 16) / 255f;
        float g = Convert.ToInt32(hex.Substring(2, 2), 16) / 255f;
        float b = Convert.ToInt32(hex.Substring(4, 2), 16) / 255f;
        float a = hex.Length >= 8 ? Convert.ToInt32(hex.Substring(6, 2), 16) / 255f : 1f;
        return new Color(r, g, b, a);
    }

    public static double Pow(double x, int n)
    {
        return Math.Pow(x, n);
    }

    /// <summary>
    /// Countdown text: "mm:ss", or "hh:mm:ss" from one hour up; zeroStr, if given, is shown once no
    /// time is left.
    /// </summary>
    public static string FormatTime(float time, string zeroStr = null)
    {
        if (time <= 0 && zeroStr != null)
        {
            return zeroStr;
        }
        int total = Math.Max(0, (int)time);
        if (total >= 3600)
        {
            return Format3LengthTime(total);
        }
        return string.Format("{0:00}:{1:00}", total / 60, total % 60);
    }

    /// <summary>
    /// Countdown text with three fields, "hh:mm:ss": 7200 s gives "02:00:00".
    /// </summary>
    public static string Format3LengthTime(float time)
    {
        int total = Math.Max(0, (int)time);
        return string.Format("{0:00}:{1:00}:{2:00}", total / 3600, total / 60 % 60, total % 60);
    }

    /// <summary>
    /// Picks an index with chance weight / sum of weights: [1, 3] gives 1 three times in four.
    /// </summary>
    public static int Probability(List<int> weights)
    {
        int total = 0;
        foreach (var weight in weights)
        {
            total += weight;
        }
        int value = UnityEngine.Random.Range(0, total);
        for (int i = 0; i < weights.Count; i++)
        {
            if (value < weights[i])
            {
                return i;
            }
            value -= weights[i];
        }
        return weights.Count - 1;
    }

    /// <summary>
    /// True with the given chance in percent: 4 is true 4 times in 100.
    /// </summary>
    public static bool Probability(float percent)
    {
        return UnityEngine.Random.Range(0f, 100f) < percent;
    }

    public static bool RangeTrueOrFalse()
    {
        return UnityEngine.Random.Range(0, 2) == 0;
    }

    public static float RangeWithMax(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// Rotates point around center in the XY plane by angle degrees, anticlockwise, or clockwise
    /// when clockwise is true.
    /// </summary>
    public static Vector3 GetRotPos(Vector3 point, Vector3 center, float angle, bool clockwise)
    {
        double rad = (clockwise ? -angle : angle) * Math.PI / 180;
        float cos = (float)Math.Cos(rad);
        float sin = (float)Math.Sin(rad);
        float x = point.x - center.x;
        float y = point.y - center.y;
        return new Vector3(center.x + x * cos - y * sin, center.y + x * sin + y * cos, point.z);
    }

    /// <summary>
    /// Points of the quadratic Bezier curve start-control-end, in segmentNum equal steps of t
    /// (segmentNum + 1 points, both ends included).
    /// </summary>
    public static List<Vector3> Bezier(Vector3 start, Vector3 control, Vector3 end, float segmentNum)
    {
        int count = Math.Max(1, (int)segmentNum);
        List<Vector3> points = new List<Vector3>();
        for (int i = 0; i <= count; i++)
        {
            float t = (float)i / count;
            float u = 1 - t;
            points.Add(start * (u * u) + control * (2 * u * t) + end * (t * t));
        }
        return points;
    }

    /// <summary>
    /// The UI world position over worldPos seen by cam: its screen point, from the screen centre,
    /// placed on the modal canvas.
    /// </summary>
    public Vector3 WorldPosToUI(Camera cam, Vector3 worldPos)
    {
        Vector3 screenPos = cam.WorldToScreenPoint(worldPos);
        return UIRootTwoD.Instance.modalCanvas.transform.TransformPoint(new Vector3(screenPos.x - Screen.width / 2f, screenPos.y - Screen.height / 2f, 0));
    }
}
