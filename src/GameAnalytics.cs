/*
 * Offers overloads for logging named events, with an optional label, one value stored under a
 * parameter key, or a prepared string dictionary; only the value-and-parameter overload of
 * Log_UM_Event does work, building a one-entry string map.
 */
using UnityEngine;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
public class GameAnalytics : Singleton<GameAnalytics>
{
    public void Init()
    {
    }

    public void Clear(){
        
    }

    public void Log_UM_Event(string eventName)
    {

    }
    public void Log_UM_Event(string eventName, string label)
    {

    }
    public void Log_UM_Event(string eventName, object value, string param)
    {
        Dictionary<string, string> valueDic = new Dictionary<string, string>();
        // A null value throws NullReferenceException from ToString, and a null param makes the
        // dictionary indexer throw ArgumentNullException.
        valueDic[param] = value.ToString();
    }
    public void Log_UM_Event(string eventName, Dictionary<string, string> value)
    {
        
    }

    public void Log_Event(string eventName)
    {

    }
    public void Log_Event(string eventName, object value, string param)
    {

    }

    public void Log_Event(string eventName, Dictionary<string, string> value)
    {

    }

}
