/*
 * Loads translated UI strings from an XML resource into one id-to-text table per language code,
 * and returns text for the active language. Callers use the lazily created shared instance; until
 * init runs, GetText returns only empty strings.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class LocalizationManager
{
    public static LocalizationManager instance;

    public static LocalizationManager i
    {
        get
        {
            if (instance == null) instance = new LocalizationManager();
            return instance;
        }
    } 

    private Dictionary<string, Dictionary<string, string>> localizedContent = new Dictionary<string, Dictionary<string, string>>();
    private string _currentLanguage;
    /// <summary>
    /// Each code must match a field name on the XML node type, since initStrings reads that field
    /// by reflection.
    /// </summary>
    string[] languages = { "en", "de", "fr", "es", "pt", "it", "chn" };
    Dictionary<string, string> unityLanguages = new Dictionary<string, string>();

    public LocalizationManager()
    {
        _currentLanguage = "en";
        unityLanguages.Add("English", "en");
        unityLanguages.Add("German", "de");
        unityLanguages.Add("French", "fr");
        unityLanguages.Add("Spanish", "es");
        unityLanguages.Add("Portuguese", "pt");
        unityLanguages.Add("Italian", "it");
        unityLanguages.Add("Chinese", "chn");
        // Keys are SystemLanguage names; Slovak is sent to English, as init does for any unlisted
        // name.
        unityLanguages.Add("Slovak", "en");
    }

    public void initStrings() {
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(XMLLocalizedStringContainer));
        Stream stream = new MemoryStream((Resources.Load("localized_texts/LStrings") as TextAsset).bytes);
        XMLLocalizedStringContainer temporarystringContainer = xmlSerializer.Deserialize(stream) as XMLLocalizedStringContainer;
        stream.Close();

        for (int i = 0; i < languages.Length; i++) {
            Dictionary<string, string> translations = new Dictionary<string, string>();
            string lang = languages[i];
            for (int j = 0; j < temporarystringContainer.xmlLocalizedStringNodes.Count; j++) {
                // For "de" this reads each node's de field; an id that appears twice makes
                // Dictionary.Add throw.
                string text = (string)temporarystringContainer.xmlLocalizedStringNodes[j].GetType().GetField(lang).GetValue(temporarystringContainer.xmlLocalizedStringNodes[j]);
                translations.Add(temporarystringContainer.xmlLocalizedStringNodes[j].id, text);
            }
            // init gives localizedContent a new, empty dictionary before calling here.
            localizedContent.Add(lang, translations);
        }
    }
    /// <summary>
    /// A missing language or id returns an empty string instead of throwing.
    /// </summary>
    public string GetText(string ID) {
        try {
            return localizedContent[_currentLanguage][ID];
        } catch (KeyNotFoundException) {
        }
        return "";
    }

    /// <summary>
    /// Asks Android's default locale for its language name in English, such as "German", and parses
    /// it into SystemLanguage. If the Java calls fail, as they do off Android, it falls back to
    /// Application.systemLanguage. A name with no matching enum value gives Unknown.
    /// </summary>
    public static SystemLanguage GetApplicationSystemLanguage() {

        string androidLanguage = "English"; // default in case of nasty error

        try
        {
            AndroidJavaClass cls_Locale = new AndroidJavaClass("java/util/Locale");
            AndroidJavaObject obj_Locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault");
            AndroidJavaObject obj_LocaleUS = cls_Locale.GetStatic<AndroidJavaObject>("US");
            androidLanguage = obj_Locale.Call<string>("getDisplayLanguage", obj_LocaleUS);
        }
        catch
        {
            return Application.systemLanguage;
        }

        SystemLanguage parsedLanguage;

        try
        {
            parsedLanguage = (SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), androidLanguage);
        }
        catch
        {
            parsedLanguage = SystemLanguage.Unknown;
        }

        return parsedLanguage;
    }

    /// <summary>
    /// Rebuilds all tables, then maps a language name to its code, falling back to "en".
    /// </summary>
    public void init(string currentLanguage) {
        localizedContent = new Dictionary<string, Dictionary<string, string>>();
        initStrings();
        string _lang = "";
        if(unityLanguages.TryGetValue(currentLanguage, out _lang))
        {
            _currentLanguage = _lang;
        }
        else
        {
            _currentLanguage = "en";
        }
    }
}
