/*
 * Reads typed values from string-keyed dictionaries, such as parsed JSON, and falls back to a
 * default when a key is absent. Each object-valued getter tries a direct unboxing cast first. If
 * that throws, it parses the value when the value is a string. The string-valued forms only parse.
 * Every method calls ContainsKey, so the dictionary must not be null.
 */
using System;
using System.Collections.Generic;


public class DictionaryUtils
{
    /// <summary>
    /// The private constructor leaves only the static methods usable.
    /// </summary>
    private DictionaryUtils()
    {
    }

    public static bool GetBool(Dictionary<string, object> data, string key, bool defaultValue = false)
    {
        var res = defaultValue;
        if (data.ContainsKey(key))
        {
            try
            {
                // Only a boxed bool survives this cast; any other type, or a null value, throws
                // and goes to the catch.
                res = (bool)data[key];
            }
            catch (Exception ex)
            {
                var str = data[key] as string;
                if (str != null)
                {
                    // A failed parse writes false over res, so the value "yes" returns false even
                    // when defaultValue is true.
                    bool.TryParse(str, out res);
                }
            }
        }
        return res;
    }
    
    public static bool GetBool(Dictionary<string, string> data, string key, bool defaultValue = false)
    {
        var res = defaultValue;
        if (data.ContainsKey(key))
        {
            var str = data[key];
            if (str != null)
            {
                bool.TryParse(str, out res);
            }
        }
        return res;
    }
    
    public static string GetString(Dictionary<string, object> data, string key)
    {
        var res = string.Empty;
        if (data.ContainsKey(key))
        {
            // A value that is present but is not a string, such as a number, gives null rather
            // than string.Empty.
            res = data[key] as string;
        }
        return res;
    }

    public static string GetString(Dictionary<string, string> data, string key)
    {
        var res = string.Empty;
        if(data.ContainsKey(key))
        {
            res = data[key];
        }
        return res;
    }

    public static long GetLong(Dictionary<string, object> data, string key)
    {
        var res = 0L;
        if (data.ContainsKey(key))
        {
            try
            {
                // The cast needs exactly a boxed long; a boxed int also throws and, not being a
                // string, leaves 0.
                res = (long)data[key];
            }
            catch (Exception ex)
            {
                string str = data [key] as string;
                if (str != null)
                {
                    long.TryParse(str, out res);
                }
            }
        }
        return res;
    }
    
    public static long GetLong(Dictionary<string, string> data, string key, long defaultValue = 0)
    {
        var res = defaultValue;
        if(data.ContainsKey(key))
        {
            string str = data[key];
            if(str != null)
            {
                // Text such as "12a" makes TryParse write 0, which replaces defaultValue.
                long.TryParse(str, out res);
            }
        }
        return res;
    }

    public static double GetDouble(Dictionary<string, object> data, string key, double defaultValue = 0f)
    {
        var res = defaultValue;
        if (data.ContainsKey(key))
        {   
            try
            {
                // A boxed double or long (a whole number in the JSON) is read; a boxed float or int
                // keeps defaultValue, and text that won't parse gives 0.
                res = data[key] is long ? (long)data[key] : (double)data[key];
            }
            catch (Exception ex)
            {
                string str = data[key] as string;
                if (str != null)
                {
                    double.TryParse(str, out res);
                }
            }
        }
        return res;
    }

    public static Dictionary<string, object> GetDictionary(Dictionary<string, object> data, string key) 
    {
        Dictionary<string, object> res = null;
        if (data.ContainsKey(key))
        {
            try
            {
                // A value of any other type gives null, the same result as a missing key.
                res = data[key] as Dictionary<string, object>;
            }
            catch (Exception ex)
            {
                res = null;
            }
        }
        return res;
    }

    public static List<string> GetStringList(Dictionary<string, object> dictionariedData, string key)
    {
        // A missing key gives null rather than an empty list, so absence can be told apart from an
        // empty array.
        List<string> res = null;
        if (dictionariedData.ContainsKey(key))
        {
            res = new List<string>();
            // The value must be a List<object> or this cast throws; each element must be non-null,
            // and a number 3 becomes "3".
            List<object> list = (List<object>) dictionariedData[key]; 
            foreach (var text in list)
            {
                res.Add(text.ToString());
            }
        }
        return res;
    }
}
