/*
 * One row of a numbered list, showing two TMP texts with a wave-tag prefix and a cross-out object
 * that CrossLine turns on.
 */
using UnityEngine;
using TMPro;

public class TroubleLine : MonoBehaviour
{
    [SerializeField] private TMP_Text number;
    [SerializeField] private TMP_Text label;
    [SerializeField] private GameObject Cross;

    public void Init(string a,string b)
    {
        // UpdateNum writes the number with the same prefix, so the number keeps its effect.
        number.text = "<wave amp=3>"+a;
        label.text = "<wave amp=3>"+b;
    }

    public void UpdateNum(int a)
    {
        number.text = "<wave amp=3>"+a.ToString();
    }

    public void CrossLine()
    {
        Cross.SetActive(true);
    }
}
