/*
 * Parses server text into LitJson data and reads keys that may be absent. A null node or a missing
 * key gives null, or 0 when an int is asked for.
 */
using System.Collections;
using LitJson;
using UnityEngine;

public class JHJsonUtils
{
    //获得json对象
    public static JsonData getJson(string str)
    {
        try
        {
            // NUL characters become spaces before parsing. If parsing fails, the text is logged
            // and null is returned.
            str = str.Replace('\0',' ');
            return JsonMapper.ToObject(str);
        }
        catch
        {
            Debug.Log("json异常："+str);
            return null;
        }

    }
    //json中是否有某个key
    public static JsonData optionJson(JsonData sjd, string key)
    {
        // A null node or a key that is not present returns null instead of reaching the indexer.
        if ((IDictionary) sjd == null||!((IDictionary) sjd).Contains(key))
        {
            return null;
        }

        return sjd[key];
    }

    //json中是否有某个key＋int
    public static int optionInt(JsonData sjd,string key)
    {
        if ((IDictionary) sjd == null || !((IDictionary) sjd).Contains(key))
        {
            return 0;
        }
        if (((IDictionary) sjd)[key]==null)
        {
            return 0;
        }
        // A key that is present still goes through int.Parse, so a non-numeric value throws.
        return int.Parse(sjd[key].ToString());

    }
        //json中是否有某个key＋String
    public static string optionString(JsonData sjd,string key)
    {
        if ((IDictionary) sjd == null || !((IDictionary) sjd).Contains(key))
        {
            return null;
        }

        if ((object) sjd[key]==null)
            return null;
        return sjd[key].ToString();
    }
}
