/*
 * Loads the string table and image path table for one language from JSON resources, and Active
 * must run before the multilingual UI components look up keys. languageMain maps a language number
 * to a text resource path and names a default.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public static class MultilingualManager
{
    public static Dictionary<string, string> languageData = new Dictionary<string, string>();
    public static Dictionary<string, string> languageImageData = new Dictionary<string, string>();
    static int LanguageType;

    public static void Active()
    {
        LanguageType = (int)Application.systemLanguage;
        // Chinese is looked up under the key 40 instead of its own enum value.
        if (LanguageType == (int)SystemLanguage.Chinese)
        {
            LanguageType = 40;
        }
        string pathkey = string.Empty;
        JsonData path = JsonMapper.ToObject<JsonData>(Resources.Load<TextAsset>("language/languageMain").text);
        if (((IDictionary)path).Contains(LanguageType.ToString()))
        {
            pathkey = path[LanguageType.ToString()].ToString();
        }
        else
        {
            // A language missing from languageMain falls back to the default number, which also
            // selects the image table.
            LanguageType = int.Parse(path["default"].ToString());
            pathkey = path[LanguageType.ToString()].ToString();
        }
        languageData = JsonMapper.ToObject<Dictionary<string, string>>(Resources.Load<TextAsset>(pathkey).text);
        path = JsonMapper.ToObject<JsonData>(Resources.Load<TextAsset>("language/languageImage").text);
        languageImageData = JsonMapper.ToObject<Dictionary<string, string>>(path[LanguageType.ToString()].ToJson());

    }

}
