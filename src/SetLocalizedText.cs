/*
 * Puts the localized string for StringID into the sibling Text component in the chosen letter
 * case, and fetches it again on re-enable if the global language value changed while the object
 * was off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Threading;

public class SetLocalizedText : MonoBehaviour
{
    public CASE_TYPE caseType = CASE_TYPE.UPPER_FIRST;
    public string StringID;

    int lastLang;

    void Awake()
    {
        lastLang = CommonScript.i.language;
        LocalizeText();
    }

    void OnEnable()
    {
        if (lastLang != CommonScript.i.language)
        {
            LocalizeText();
            lastLang = CommonScript.i.language;
        }
    }

    void LocalizeText()
    {
        // Escaped \n sequences become real line breaks; UPPER_FIRST lowercases first so title
        // casing with the current thread culture turns "HELLO world" into "Hello World".
        if(caseType == CASE_TYPE.UPPER_FIRST)
            GetComponent<Text>().text = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(LocalizationManager.i.GetText(StringID).Replace("\\n", "\n").ToLower());
        else if (caseType == CASE_TYPE.UPPER)
            GetComponent<Text>().text = LocalizationManager.i.GetText(StringID).Replace("\\n", "\n").ToUpper();
        else if (caseType == CASE_TYPE.LOWER)
            GetComponent<Text>().text = LocalizationManager.i.GetText(StringID).Replace("\\n", "\n").ToLower();
        else
            GetComponent<Text>().text = LocalizationManager.i.GetText(StringID).Replace("\\n", "\n");
    }
}
