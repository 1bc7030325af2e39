/*
 * Holds cost label objects. SetupCosts writes the text 0 into the first text component under the
 * first label.
 */
using System.Collections.Generic;
using UnityEngine;

public class LilTooltip : MonoBehaviour
{
    public List<GameObject> costsLabels;
    
    public void Start()
    {
    }

    private void SetupCosts(Cost cost)
    {
        costsLabels[0].GetComponentInChildren<TMPro.TMP_Text>().text = 0.ToString();
    }
    
}
