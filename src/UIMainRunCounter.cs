/*
 * Every frame, shows the player's soul total formatted with group separators.
 */
using UnityEngine;
using TMPro;

public class UIMainRunCounter : MonoBehaviour
{
    [SerializeField]
    private TMP_Text text;

    private void Update()
    {
        text.text = G.GameState.metaData.souls.ToString("N0");
    }
}
