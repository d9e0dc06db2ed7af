using UnityEngine;

/// <summary>
/// A replacement for PlayerPrefs. Note new methods for GetBool and SetBool.
/// </summary>
public class PlayerPrefsX {
	/// <summary>
	/// Every key gets this suffix, so changing it hides all previously saved values.
	/// </summary>
	private static string AppendKey = "";
	
	public static string TransformKey (string key) {
		return key+AppendKey;
	}

	public static bool HasKey (string key) {
		return PlayerPrefs.HasKey (TransformKey(key));
	}
	
	public static void DeleteKey (string key) {
		PlayerPrefs.DeleteKey (TransformKey(key));
	}
	
	public static void DeleteAll() {
		// Clears all prefs, not only suffixed keys.
		PlayerPrefs.DeleteAll ();
	}
	
	public static void Save() {
		PlayerPrefs.Save();
	}
		
	public static void SetString (string key, string value) {
		key = TransformKey (key);
		PlayerPrefs.SetString (key, value);
	}
    
    public static string GetString(string key) {
        key = TransformKey(key);
        return PlayerPrefs.GetString(key);
	}
	
	public static string GetString (string key, string defaultValue) {
		return PlayerPrefs.GetString(TransformKey(key), defaultValue);
	}
	
	public static void SetInt (string key, int value) {
		PlayerPrefs.SetInt (TransformKey(key), value);
	}
	
	public static int GetInt (string key) {
		return PlayerPrefs.GetInt (TransformKey(key));
	}
	
	public static int GetInt (string key, int defaultValue) {
		return PlayerPrefs.GetInt(TransformKey(key), defaultValue);
	}

	public static void SetFloat (string key, float value) {
		PlayerPrefs.SetFloat (TransformKey(key), value);
	}
	
	public static float GetFloat (string key) {
		return PlayerPrefs.GetFloat (TransformKey(key));
	}
	
	public static float GetFloat (string key, float defaultValue) {
		return PlayerPrefs.GetFloat(TransformKey(key), defaultValue);
	}

	public static void SetBool (string key, bool booleanValue) {
		SetInt (key, booleanValue ? 1 : 0);
	}
	
	public static bool GetBool (string key)
	{
		// Any stored value other than 1 reads as false, and a missing key reads as false.
		return GetInt (key) == 1 ? true : false;
	}
	
	public static bool GetBool (string key, bool defaultValue)
	{
		return HasKey (key) ? GetBool (key) : defaultValue;
	}
    
    /// <summary>
    /// Get the value of the correct type from prefs. Accounts for non-standard
    /// types, such as GetBool, through a type check.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="type">Type.</param>
    public static object GetValue(string key, System.Type type) {
        // Returns null for missing keys and for unsupported types, so callers must supply their
        // own default.
        object ret = null;
        
        if(HasKey(key)) {
            if(type == typeof(bool)) {
                ret = GetBool(key);
            } else if(type == typeof(int)) {
                ret = GetInt(key);
            } else if(type == typeof(float)) {
                ret = GetFloat(key);
            } else if(type == typeof(double)) {
                // Doubles are stored as floats, so precision beyond float is lost both ways.
                ret = System.Convert.ToDouble(GetFloat(key));
            } else if(type == typeof(string)) {
                ret = GetString(key);
            }
        } 
        // else nothing! don't want to call with no value. GetValue on the backend should
        // return the default value if not in the prefs file.
        
        return ret;
    }

    /// <summary>
    /// Set the value while accounting for the type. If the type is not a default type
    /// we convert to string for storage.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="value">Value.</param>
    public static void SetValue(string key, object value) {
        
        if(value is bool) {
            SetBool(key, (bool)value);
        } else if(value is int) {
            SetInt(key, (int)value);
        } else if(value is float) {
            SetFloat(key, (float)value);
        } else if(value is double) {
            SetFloat(key, System.Convert.ToSingle((double)value));
        } else if(value is string) {
            SetString(key, (string)value);
        } else {
            // Other types are stored as ToString() text, and GetValue can't read them back. A null
            // value throws here.
            SetString(key, value.ToString());
        }
    }
}
