/*
 * Counts survival time once StartTimer is called. Time is added only while the player is within
 * maxScoringDistance of defenseCenter, and a warning shows while they are outside that range.
 * OnPlayerDied stops the count and submits the time to LeaderboardManager under CurrentRunName.
 * The T key toggles the timer text on and off.
 */
using UnityEngine;
using TMPro;

public class GameTimer : MonoBehaviour
{
    [Header("Timer UI")]
    public TMP_Text timerText;

    public Transform player;
    public Transform defenseCenter;
    [Header("Scoring Area")]
    public bool useScoringAreaLimit = true;
    public float maxScoringDistance = 45f;
    [Header("Warning UI")]
    public TMP_Text warningText;

    private float timeElapsed;
    private bool isTimerRunning;
    private bool isPlayerAlive = true;
    private bool scoreSubmitted;

    void Start()
    {
        SetWarningVisible(false);
        UpdateTimerUI();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            if (timerText != null)
            {
                timerText.gameObject.SetActive(!timerText.gameObject.activeSelf);
            }
        }

        // Before StartTimer or after death, the display still refreshes but the time stays frozen.
        if (!isTimerRunning || !isPlayerAlive)
        {
            SetWarningVisible(false);
            UpdateTimerUI();
            return;
        }

        bool playerInsideScoringArea = IsPlayerInScoringArea();

        if (playerInsideScoringArea)
        {
            timeElapsed += Time.deltaTime;
        }

        SetWarningVisible(!playerInsideScoringArea);

        UpdateTimerUI();
    }

    public void StartTimer()
    {
        isTimerRunning = true;
        isPlayerAlive = true;
        scoreSubmitted = false;
        timeElapsed = 0f;
        UpdateTimerUI();
    }

    public void OnPlayerDied()
    {
        // Blocks a second submission for the same run. StartTimer clears the flag for a new run.
        if (scoreSubmitted)
        {
            return;
        }

        isPlayerAlive = false;
        isTimerRunning = false;
        SetWarningVisible(false);

        scoreSubmitted = true;
        if (LeaderboardManager.Instance != null)
        {
            LeaderboardManager.Instance.AddNewScore(LeaderboardManager.CurrentRunName, timeElapsed);
        }

    }

    private bool IsPlayerInScoringArea()
    {
        if (!useScoringAreaLimit)
        {
            return true;
        }

        // Missing references count as inside, so time keeps counting.
        if (player == null || defenseCenter == null)
        {
            return true;
        }

        float distance = Vector3.Distance(player.position, defenseCenter.position);

        return distance <= maxScoringDistance;
    }

    private void UpdateTimerUI()
    {
        if (timerText == null)
        {
            return;
        }

        // For example, 125.7 seconds shows as 02:05.
        int minutes = Mathf.FloorToInt(timeElapsed / 60f);
        int seconds = Mathf.FloorToInt(timeElapsed % 60f);

        timerText.text = minutes.ToString("00") + ":" + seconds.ToString("00");
    }

    private void SetWarningVisible(bool visible)
    {
        if (warningText == null)
        {
            return;
        }

        // With the area limit turned off, the warning stays hidden even when visible is true.
        warningText.gameObject.SetActive(visible && useScoringAreaLimit);
        warningText.color = Color.darkRed;
        warningText.text = "Warning! If you stay too far away from the base, your time won't be counted.";
    }
}
