/*
 * Fills a list of UI Text fields with translated strings looked up by id, and refreshes them
 * whenever the language changes while this component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

[Serializable]
public struct LocalizeData
{
    public Text targetText;
    public int textId;
    public bool foldout;
}

public class LocalizeManager : MonoBehaviour
{
    [SerializeField]
    List<LocalizeData> localizeDataList = new List<LocalizeData>();

    private void OnEnable()
    {
        SystemConfig.RegisterChangeLanguageCallback(OnUpdateLanguage);
        // Refreshing at once also picks up a language change that was made while this component
        // was disabled.
        OnUpdateLanguage();
    }

    private void OnDisable()
    {
        SystemConfig.UnRegisterChangeLanguageCallback(OnUpdateLanguage);
    }

    private void OnUpdateLanguage()
    {
        foreach (var data in localizeDataList)
        {
            var targetText = data.targetText;
            if (targetText != null)
            {
                targetText.text = GetText(data.textId, -1);
            }
        }
    }

    public static string GetText(int textId, int enemyId = -1)
    {
        string str = BaseText.data[textId].text.GetText();
        // Substitution runs only when a '[' is present: [playername] takes the text of entry 1000,
        // and [needstar] is filled only for an enemyId of 0 or above, so -1 leaves it in place.
        if (str.IndexOf("[") > -1)
        {
            str = str.Replace("[playername]", BaseText.data[1000].text.GetText());
            if (enemyId >= 0)
            {
                str = str.Replace("[needstar]", StarCalc.GetRequireStarNum(enemyId).ToString());
            }
        }

        return str;
    }
}
