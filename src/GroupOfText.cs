/*
 * Gives each text the key at the same index at Start; inactive texts are skipped, and keys needs
 * at least as many entries.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;

public class GroupOfText : MonoBehaviour
{
    public List<GenericText> texts;
    public List<string> keys;

    private void Start()
    {
        for (int i = 0; i < texts.Count; i++)
        {
            if (texts[i].gameObject.activeInHierarchy)
                texts[i].SetupText(keys[i]);
        }
    }
}
