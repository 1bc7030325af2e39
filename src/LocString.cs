/*
 * Holds one text per language as public fields and returns the field whose name equals the current
 * language code.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class LocString
{
    private Dictionary<string, FieldInfo> fieldDictionary = new Dictionary<string, FieldInfo>();
    public string en;
    public string ru;

    public LocString(string en, string ru)
    {
        this.en = en;
        this.ru = ru;
    }

    public string GetText()
    {
        if (fieldDictionary == null)
        {
            fieldDictionary = new Dictionary<string, FieldInfo>();
        }
        // Reflection lookups are cached per language, so each code calls GetField only once; the
        // code must match a field name such as en or ru.
        if (!fieldDictionary.ContainsKey(G.LocSystem.language))
        { 
            FieldInfo fieldInfo = GetType().GetField(G.LocSystem.language);
            fieldDictionary.Add(G.LocSystem.language, fieldInfo);
        }
        return fieldDictionary[G.LocSystem.language].GetValue(this) as string;
    }

    public override string ToString()
    {
        return GetText();
    }
}
