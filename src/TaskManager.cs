/*
 * Drives a fixed chain of tasks, each shown on the taskbar, that ends in a timed endgame of
 * escalating bear waves. Attack tasks finish when every counted bear has died and reported through
 * RegisterBearDeath. The other tasks advance when RegisterStructureBuilt,
 * RegisterFirstCookedBeefCollected or RegisterCoinsAdded is called while the matching state is
 * current. currentTask, bearsAlive and waitingForWaveClear are the shared state that each step
 * reads and resets. Once the last task is done, or the P key skips ahead, StartEndgame starts the
 * timer and a coroutine that spawns waves on a schedule.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class TaskManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points to the most recently awakened instance.
    /// </summary>
    public static TaskManager Instance;

    [Header("UI")]
    public GameObject taskbar;
    public TMP_Text titleText;
    public TMP_Text descriptionText;

    [Header("Bear Spawning")]
    public GameObject bearPrefab;
    public Transform player;

    [Tooltip("Wird nur für die allererste Bear-Wave benutzt")]
    public Transform startSpawnPoint;

    [Tooltip("Diese Spawnpoints werden nach der ersten Wave benutzt. Im Inspector Size auf 4 setzen.")]
    public Transform[] normalSpawnPoints = new Transform[4];

    /// <summary>
    /// Colliders on these layers reject a candidate spawn spot in GetValidSpawnPosition.
    /// </summary>
    public LayerMask blockedSpawnLayers;

    [Header("Wave Settings")]
    public int firstWaveBearCount = 3;
    public int secondWaveBearCount = 5;
    public int collectCookedWaveBearCount = 5;
    public int salesCartWaveBearCount = 5;
    public int upgradeAreaWaveBearCount = 5;

    [Header("Progress Objects")]
    public GameObject afterFirstWaveObject;
    public GameObject areaAfterSecondWave;
    public GameObject areaAfterCollectCooked;
    public GameObject upgradeArea;

    [Header("Spawn Safety")]
    public float spawnSpread = 4f;
    /// <summary>
    /// How far a candidate may be moved to reach the nearest NavMesh position.
    /// </summary>
    public float navMeshSearchRadius = 4f;
    /// <summary>
    /// Radius of the overlap sphere that must stay clear of blockedSpawnLayers at the chosen spot.
    /// </summary>
    public float spawnCheckRadius = 1f;

    /// <summary>
    /// Counts only bears spawned with countForTask; reaching zero while waitingForWaveClear is true
    /// ends the current attack task.
    /// </summary>
    private int bearsAlive = 0;
    /// <summary>
    /// True only while an attack task waits for its counted bears to die; RegisterBearDeath ignores
    /// deaths otherwise.
    /// </summary>
    private bool waitingForWaveClear = false;
    /// <summary>
    /// Once true, Wave no longer counts bears or completes tasks.
    /// </summary>
    private bool endgameActive = false;

    private TaskState currentTask;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // The task chain always begins with the first attack as soon as the scene starts.
        StartFirstBearAttack();
    }

    private void Update()
    {
        // Pressing P at any time jumps straight to the endgame.
        if (Input.GetKeyDown(KeyCode.P))
        {
            SkipToLastTask();
        }
    }

    public void SkipToLastTask()
    {
        // Cancels a pending sales cart wave and any running endgame coroutine, so pressing P again
        // restarts the wave schedule from the beginning rather than running two schedules side by
        // side.
        CancelInvoke();
        StopAllCoroutines();

        waitingForWaveClear = false;
        bearsAlive = 0;

        // Every existing bear is removed, counted or not; Destroy takes effect at the end of the
        // frame.
        BearAI[] bears = FindObjectsOfType<BearAI>();

        foreach (BearAI bear in bears)
        {
            if (bear != null)
            {
                Destroy(bear.gameObject);
            }
        }

        // Enables all progress objects that the skipped tasks would otherwise have enabled one by
        // one.
        if (afterFirstWaveObject != null)
        {
            afterFirstWaveObject.SetActive(true);
        }

        if (areaAfterSecondWave != null)
        {
            areaAfterSecondWave.SetActive(true);
        }

        if (areaAfterCollectCooked != null)
        {
            areaAfterCollectCooked.SetActive(true);
        }

        if (upgradeArea != null)
        {
            upgradeArea.SetActive(true);
        }

        currentTask = TaskState.Done;

        SetTask(
            "Only the Hard get in the Yard!",
            "Have fun, get stronger and dont die!"
        );

        Debug.Log("Skipped all tasks with P. Endgame started.");

        StartEndgame();
    }

    /// <summary>
    /// Shows the taskbar and replaces its texts; any unassigned UI reference is skipped.
    /// </summary>
    private void SetTask(string title, string description)
    {
        if (taskbar != null)
        {
            taskbar.SetActive(true);
        }

        if (titleText != null)
        {
            titleText.text = title;
        }

        if (descriptionText != null)
        {
            descriptionText.text = description;
        }
    }

    private void StartFirstBearAttack()
    {
        currentTask = TaskState.FirstBearAttack;

        SetTask(
            "Watch out!",
            "Defeat the attacking Bears!"
        );

        // All first-wave bears are counted, so this task ends only through RegisterBearDeath.
        SpawnFirstWave();
    }

    private void StartBuildFenceTask()
    {
        currentTask = TaskState.BuildFence;

        if (afterFirstWaveObject != null)
        {
            afterFirstWaveObject.SetActive(true);
        }

        SetTask(
            "Good job!",
            "Now chop some trees and build a Fence to protect yourself!"
        );
    }

    private void StartSecondBearAttack()
    {
        currentTask = TaskState.SecondBearAttack;

        SetTask(
            "They are back!",
            "Defend your base, and repair your fences by staying next to them"
        );

        // Counted wave of level-1 bears; CompleteCurrentWave moves on to the fireplace task once
        // they all die.
        Wave(secondWaveBearCount, 1);
    }

    private void StartBuildFireplaceTask()
    {
        currentTask = TaskState.BuildFireplace;

        if (areaAfterSecondWave != null)
        {
            areaAfterSecondWave.SetActive(true);
        }

        SetTask(
            "You are a true Warrior!",
            "Now build a fireplace to start cooking"
        );
    }

    private void StartCollectCookedTask()
    {
        currentTask = TaskState.CollectCooked;

        SetTask(
            "Lets start Cooking!",
            "And always keep an eye open for danger!"
        );

        // Uncounted level-2 bears: this task ends on collecting cooked beef, not on clearing them.
        SideWave(collectCookedWaveBearCount, 2);
    }

    private void StartBuildSalesCartTask()
    {
        currentTask = TaskState.BuildSalesCart;

        if (areaAfterCollectCooked != null)
        {
            areaAfterCollectCooked.SetActive(true);
        }

        SetTask(
            "Gordon Ramsay who?",
            "You unlocked the Salescart!"
        );

        // A side wave follows 20 seconds later unless the cart is built first.
        Invoke(nameof(SpawnSalesCartWave), 20f);
    }

    private void StartSellFirstMeatTask()
    {
        currentTask = TaskState.SellFirstMeat;

        // Building the cart before the delay runs out drops the pending side wave.
        CancelInvoke(nameof(SpawnSalesCartWave));

        SetTask(
            "Money Money Money!",
            "Sell your Meat and collect your first coins"
        );
    }

    private void StartBuildUpgradeAreaTask()
    {
        currentTask = TaskState.BuildUpgradeArea;

        if (upgradeArea != null)
        {
            upgradeArea.SetActive(true);
        }

        SetTask(
            "Ready for Business!",
            "Now build the Upgradearea to buy some stuff!"
        );

        SideWave(upgradeAreaWaveBearCount, 2);
    }

    private void FinishTasks()
    {
        currentTask = TaskState.Done;

        SetTask(
            "Only the Hard get in the Yard!",
            "Your Leaderboard time starts now!"
        );

        StartEndgame();
    }

    /// <summary>
    /// Every first-wave bear spawns around startSpawnPoint rather than the random normal points.
    /// </summary>
    private void SpawnFirstWave()
    {
        // Reset before spawning because SpawnBearAt increments the counter once for each counted
        // bear.
        bearsAlive = 0;
        waitingForWaveClear = true;

        for (int i = 0; i < firstWaveBearCount; i++)
        {
            SpawnBearAt(startSpawnPoint, 1, true);
        }
    }

    // Progress wave: normal bears still count for the task.
    private void Wave(int amount, int bearLevel)
    {
        // In the endgame, bears spawn uncounted, so timed waves never touch task state.
        if (endgameActive)
        {
            SpawnWave(amount, bearLevel, false);
            return;
        }

        bearsAlive = 0;
        waitingForWaveClear = true;

        SpawnWave(amount, bearLevel, true);

        // If nothing could spawn, for example with no prefab or no normal spawn points, the wave
        // completes at once instead of waiting for deaths that never come.
        if (bearsAlive == 0)
        {
            CompleteCurrentWave();
        }
    }

    // Sidewave: bears spawn, but do not count for the current task.
    private void SideWave(int amount, int bearLevel)
    {
        SpawnWave(amount, bearLevel, false);
    }

    private void SpawnWave(int amount, int bearLevel, bool countForTask)
    {
        for (int i = 0; i < amount; i++)
        {
            // Each bear draws its own point, so one wave can spread over several points.
            Transform randomSpawnPoint = GetRandomNormalSpawnPoint();

            if (randomSpawnPoint != null)
            {
                SpawnBearAt(randomSpawnPoint, bearLevel, countForTask);
            }
        }
    }

    private void SpawnSalesCartWave()
    {
        // Guards against the delayed call arriving after the task has moved on.
        if (currentTask != TaskState.BuildSalesCart)
        {
            return;
        }

        SideWave(salesCartWaveBearCount, 2);
    }

    private void SpawnBearAt(Transform spawnPoint, int bearLevel, bool countForTask)
    {
        if (bearPrefab == null)
        {
            Debug.LogWarning("Bear Prefab fehlt im TaskManager!");
            return;
        }

        if (spawnPoint == null)
        {
            Debug.LogWarning("SpawnPoint fehlt im TaskManager!");
            return;
        }

        // Each bear gets its own searched position, so bears from one point do not stack.
        Vector3 safeSpawnPosition = GetValidSpawnPosition(spawnPoint);

        GameObject bearObj = Instantiate(
            bearPrefab,
            safeSpawnPosition,
            spawnPoint.rotation
        );

        BearAI bearAI = bearObj.GetComponent<BearAI>();

        if (bearAI != null)
        {
            bearAI.player = player;
            bearAI.bearLevel = bearLevel;
        }

        // Counted even if the prefab has no BearAI component.
        if (countForTask)
        {
            bearsAlive++;
        }
    }

    private Transform GetRandomNormalSpawnPoint()
    {
        if (normalSpawnPoints == null || normalSpawnPoints.Length == 0)
        {
            Debug.LogWarning("Keine normalen Bear Spawnpoints eingetragen!");
            return null;
        }

        // Integer Random.Range excludes the upper bound, so any index from 0 to Length-1 can be
        // returned.
        return normalSpawnPoints[Random.Range(0, normalSpawnPoints.Length)];
    }

    /// <summary>
    /// Tries up to 30 random spots and snaps each to the nearest NavMesh position. It takes the
    /// first spot whose check sphere touches no blocked collider. With spawnSpread 4, a candidate
    /// can lie anywhere in a 4-unit circle on the XZ plane around the point.
    /// </summary>
    private Vector3 GetValidSpawnPosition(Transform spawnPoint)
    {
        for (int attempt = 0; attempt < 30; attempt++)
        {
            Vector2 circlePosition = Random.insideUnitCircle * spawnSpread;

            Vector3 candidatePosition =
                spawnPoint.position + new Vector3(circlePosition.x, 0f, circlePosition.y);

            if (UnityEngine.AI.NavMesh.SamplePosition(
                candidatePosition,
                out UnityEngine.AI.NavMeshHit navMeshHit,
                navMeshSearchRadius,
                UnityEngine.AI.NavMesh.AllAreas
            ))
            {
                // Trigger colliders are ignored, so only solid colliders block a spot.
                bool blocked = Physics.CheckSphere(
                    navMeshHit.position,
                    spawnCheckRadius,
                    blockedSpawnLayers,
                    QueryTriggerInteraction.Ignore
                );

                if (!blocked)
                {
                    return navMeshHit.position;
                }
            }
        }

        // Fallback when all 30 tries fail: the spawn point itself is snapped to the NavMesh, with
        // no blocking check.
        if (UnityEngine.AI.NavMesh.SamplePosition(
            spawnPoint.position,
            out UnityEngine.AI.NavMeshHit fallbackHit,
            navMeshSearchRadius,
            UnityEngine.AI.NavMesh.AllAreas
        ))
        {
            return fallbackHit.position;
        }

        // Last resort is the raw point, which may lie off the NavMesh.
        return spawnPoint.position;
    }

    /// <summary>
    /// Decrements the counted bears of the active attack; a second wave of 5 completes on the fifth
    /// call.
    /// </summary>
    public void RegisterBearDeath()
    {
        if (!waitingForWaveClear)
        {
            return;
        }

        bearsAlive--;
        // The clamp keeps the count from going negative when more deaths arrive than there are
        // counted bears.
        bearsAlive = Mathf.Max(0, bearsAlive);

        Debug.Log("Bear died. Remaining task bears: " + bearsAlive);

        if (bearsAlive > 0)
        {
            return;
        }

        CompleteCurrentWave();
    }

    /// <summary>
    /// Only the two attack tasks advance here; in any other state it just stops waiting.
    /// </summary>
    private void CompleteCurrentWave()
    {
        waitingForWaveClear = false;

        if (currentTask == TaskState.FirstBearAttack)
        {
            StartBuildFenceTask();
            return;
        }

        if (currentTask == TaskState.SecondBearAttack)
        {
            StartBuildFireplaceTask();
            return;
        }
    }

    /// <summary>
    /// Single entry point for every construction: the current task decides which build is accepted,
    /// and builds in any other state are ignored. Accepted order is fence, fireplace, sales cart,
    /// then upgrade area.
    /// </summary>
    public void RegisterStructureBuilt()
    {
        if (currentTask == TaskState.BuildFence)
        {
            StartSecondBearAttack();
            return;
        }

        if (currentTask == TaskState.BuildFireplace)
        {
            StartCollectCookedTask();
            return;
        }

        if (currentTask == TaskState.BuildSalesCart)
        {
            StartSellFirstMeatTask();
            return;
        }

        if (currentTask == TaskState.BuildUpgradeArea)
        {
            FinishTasks();
        }
    }

    /// <summary>
    /// Only advances during CollectCooked; calls in any other state do nothing.
    /// </summary>
    public void RegisterFirstCookedBeefCollected()
    {
        if (currentTask != TaskState.CollectCooked)
        {
            return;
        }

        StartBuildSalesCartTask();
    }

    /// <summary>
    /// Only advances during SellFirstMeat; calls in any other state do nothing.
    /// </summary>
    public void RegisterCoinsAdded()
    {
        if (currentTask != TaskState.SellFirstMeat)
        {
            return;
        }

        StartBuildUpgradeAreaTask();
    }

    /// <summary>
    /// Declaration order matches the order in which the tasks run.
    /// </summary>
    private enum TaskState
    {
        FirstBearAttack,
        BuildFence,
        SecondBearAttack,
        BuildFireplace,
        CollectCooked,
        BuildSalesCart,
        SellFirstMeat,
        BuildUpgradeArea,
        Done
    }

    private void StartEndgame()
    {
        // Clearing the wave bookkeeping keeps any pending attack from advancing tasks during the
        // endgame.
        endgameActive = true;
        waitingForWaveClear = false;
        bearsAlive = 0;

        // The timer is optional; without one the waves still run.
        GameTimer timer = FindAnyObjectByType<GameTimer>();

        if (timer != null)
        {
            timer.StartTimer();
        }

        StartCoroutine(EndgameWaves());
    }

    /// <summary>
    /// Runs eleven scripted waves 30 seconds apart, starting 30 seconds after the endgame begins.
    /// Wave 1 spawns 4 level-1 and 3 level-2 bears at 30 s, and wave 11 spawns one level-7 bear at
    /// 330 s.
    /// </summary>
    private IEnumerator EndgameWaves()
    {
        // WaitForSeconds uses scaled time, so the schedule halts while Time.timeScale is 0.
        yield return new WaitForSeconds(30f);
        Wave(4, 1);
        Wave(3, 2);
        Debug.Log("WAVE 1 spawned");

        yield return new WaitForSeconds(30f);
        Wave(3, 2);
        Wave(2, 3);
        Wave(1, 4);
        Debug.Log("WAVE 2 spawned");

        yield return new WaitForSeconds(30f);
        Wave(2, 3);
        Wave(3, 4);
        Debug.Log("WAVE 3 spawned");

        yield return new WaitForSeconds(30f);
        Wave(2, 2);
        Wave(2, 3);
        Wave(2, 4);
        Debug.Log("WAVE 4 spawned");

        yield return new WaitForSeconds(30f);
        Wave(5, 1);
        Debug.Log("WAVE 5 spawned");

        yield return new WaitForSeconds(30f);
        Wave(3, 3);
        Wave(3, 4);
        Wave(1, 5);
        Debug.Log("WAVE 6 spawned");

        yield return new WaitForSeconds(30f);
        Wave(3, 4);
        Wave(2, 5);
        Debug.Log("WAVE 7 spawned");

        yield return new WaitForSeconds(30f);
        Wave(2, 3);
        Wave(3, 5);
        Wave(1, 6);
        Debug.Log("WAVE 8 spawned");

        yield return new WaitForSeconds(30f);
        Wave(3, 5);
        Wave(3, 6);
        Debug.Log("WAVE 9 spawned");

        yield return new WaitForSeconds(30f);
        Wave(2, 5);
        Wave(2, 6);
        Debug.Log("WAVE 10 spawned");

        yield return new WaitForSeconds(30f);
        Wave(1, 7);
        Debug.Log("WAVE 11 spawned");

        yield return new WaitForSeconds(30f);

        Debug.Log("Endgame waves completed. Starting infinite waves.");

        // From 360 s on, one level-7 bear spawns every 20 seconds until the coroutine is stopped
        // or the object is destroyed.
        while (true)
        {
            Wave(1, 7);
            yield return new WaitForSeconds(20f);
        }
    }
}
