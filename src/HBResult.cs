/*
 * Plain data holders, each marked Serializable with public fields only. They cover reward configs,
 * balance changes, claim and withdrawal results, withdrawal records and callback messages, and
 * they carry no behaviour.
 */
using System;

[Serializable]
public class HBConfig
{
    public string configId;
    /// <summary>
    /// HBMgr.ShowHBInterAD opens no window for a config whose value is 0 or less.
    /// </summary>
    public int value;
    public int videovalue;
    public int sourceId;
    public int type;
    public int rid;
    public bool closeable;
    public float doublevalue;
}

[Serializable]
public class HBChange
{
    public int addAmount;
    public int userAmount;
}

[Serializable]
public class HBGetResult
{
    public int code;
    public string configId;
    public string msg;
    public int reward;
}

[Serializable]
public class HBWithDrawResult
{
    public int code;
    public string msg;
    public bool refresh;
}

[Serializable]
public class HBWithDrawConfig
{
    public int id;
    public float balance;
    public int type;
    public int residue;
    public int daysUp;
}

[Serializable]
public class HBWithDrawRecord
{
    public int code;
    public string msg;
    public string data;
}

[Serializable]
public class NewHBWithDrawConfig
{
    public string withdrawConfigs;
}

[Serializable]
public class HBWithDrawRecordData
{
    public int id;
    public string date;
    public float amount;
    public int status;
    public string msg;
    public string info;
}

//各种回调数据模型
[Serializable]
public class WXBindInfo
{
    public int code;
    public string msg;
}

[Serializable]
public class ToastMsg
{
    public string msg;
}
