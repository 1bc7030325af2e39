/*
 * Fills the meta screen's texts on each Init: the level number, total play time, and a win label
 * shown only once the game is completed.
 */
using TMPro;
using UnityEngine;

public class UIMeta : MonoBehaviour
{
    [Header("UIOBj")]
    [SerializeField] TMP_Text levelText;
    [SerializeField] TMP_Text timerText;
    [SerializeField] TMP_Text endText;

    public void Init()
    {
        UpdateLoc();
    }
    void Update()
    {
        
    }

    void UpdateLoc()
    {
        // The stored level is shown plus one, so level 0 displays as 1.
        levelText.text = $"{G.LocSystem.Get("level")}: {G.GameState.metaData.currentLevel + 1}";
        // The float is cast to int before dividing, so 125.7 seconds shows as 2 minutes and 5
        // seconds.
        timerText.text = $"{(int)G.GameState.timeState.GetTimeInGame() / 60} минут, {(int)G.GameState.timeState.GetTimeInGame() % 60} секунд";
        endText.text = "Победа!";
        endText.gameObject.SetActive(G.GameState.metaData.isGameCompleted);
    }
}
