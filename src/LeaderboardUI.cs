/*
 * Fills the leaderboard text slots from LeaderboardManager. It also keeps the static
 * LeaderboardManager.CurrentRunName in step with the name input field, and GameTimer submits
 * scores under that name.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LeaderboardUI : MonoBehaviour
{
    [Header("Eingabe")]
    [SerializeField] private TMP_InputField nameInputField;

    [Header("Anzeige")]
    [SerializeField] private List<TextMeshProUGUI> slotTexts;

    void Start()
    {
        UpdateLeaderboardDisplay();

        if (nameInputField != null)
        {
            nameInputField.onValueChanged.AddListener(UpdatePlayerName);

            // The default name is set only when an input field is assigned. An emptied field falls
            // back to the same name.
            LeaderboardManager.CurrentRunName = "Spieler 1";
        }
    }

    void UpdatePlayerName(string newName)
    {
        if (string.IsNullOrEmpty(newName)) LeaderboardManager.CurrentRunName = "Spieler 1";
        else LeaderboardManager.CurrentRunName = newName;
    }

    public void UpdateLeaderboardDisplay()
    {
        if (LeaderboardManager.Instance == null) return;

        List<LeaderboardEntry> entries = LeaderboardManager.Instance.GetEntries();

        // Wir gehen die UI-Slots durch und befüllen oder leeren sie
        for (int i = 0; i < slotTexts.Count; i++)
        {
            // Times are shown with two decimals, so 83.456 becomes "83.46s".
            if (i < entries.Count)
            {
                // Es existiert ein Eintrag für diesen Platz
                slotTexts[i].text = $"{i + 1}. {entries[i].playerName} - {entries[i].survivalTime:F2}s";
            }
            else
            {
                // Es gibt noch keinen Eintrag für diesen Platz
                slotTexts[i].text = $"{i + 1}. ---";
            }
        }
    }
}
