/*
 * A build site that takes wood from an Inventory entering its trigger, one unit at a time, until
 * it holds requiredWood. The count persists between visits, so partial deliveries add up. Reaching
 * the total marks the site completed and reports to TaskManager. It then runs a sequence that
 * plays the sound and effect, spawns the structure growing from zero scale, hides the site UI,
 * activates the unlock area and deactivates an object found by name.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class BuildStructure : MonoBehaviour
{
    [Header("UI")]
    public TextMeshProUGUI buildText;
    public GameObject buildCircle;

    [Header("Building")]
    public string structureName = "Structure";
    public GameObject structurePrefab;
    public Transform spawnPoint;

    [Header("Requirements")]
    public int requiredWood = 8;

    [Header("Animation")]
    public Vector3 targetScale = Vector3.one;
    public float popDuration = 0.25f;

    [Header("Effects")]
    public GameObject buildEffectPrefab;
    public AudioClip completeSound;

    [Header("Unlock New Area")]
    public GameObject unlockNewArea;

    [Header("Optional Remove")]
    public string objectToRemoveAfterBuild;
    private AudioSource audioSource;

    private int currentWood = 0;
    private bool completed = false;
    /// <summary>
    /// Both flags stop any later visit from taking more wood once the build has started.
    /// </summary>
    private bool isBuilding = false;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        UpdateUI();
    }

    void OnTriggerEnter(Collider other)
    {
        if (completed || isBuilding) return;

        // The Inventory is looked up on the collider's own object, unlike BeefItem's parent
        // search, so it must sit next to the collider.
        Inventory inv = other.GetComponent<Inventory>();
        if (inv != null)
        {
            // Take all wood until full
            while (inv.woodCount > 0 && currentWood < requiredWood)
            {
                inv.RemoveWood(1);
                currentWood++;
                UpdateUI();
            }

            if (currentWood >= requiredWood)
            {
                isBuilding = true;
                Build();
            }
        }
    }

    void UpdateUI()
    {
        if (completed) return;

        // Shows the name, then current/required on the next line.
        buildText.text =
            structureName + " \n" +
            currentWood + "/" + requiredWood +
            "       -";
    }

    void Build()
    {
        completed = true;
        StartCoroutine(CompleteSequence());
        if (TaskManager.Instance != null)
        {
           TaskManager.Instance.RegisterStructureBuilt();
        }
    }


    IEnumerator CompleteSequence()
    {
        if (audioSource != null && completeSound != null)
        {
            audioSource.PlayOneShot(completeSound);
        }

        if (buildEffectPrefab != null)
        {
            Instantiate(
                buildEffectPrefab,
                spawnPoint.position,
                Quaternion.identity
            );
        }

        GameObject visual = Instantiate(
            structurePrefab,
            spawnPoint.position,
            Quaternion.identity
        );

        StartCoroutine(PopIn(visual));

        buildText.gameObject.SetActive(false);
        buildCircle.SetActive(false);


        if (unlockNewArea != null)
        {
            unlockNewArea.SetActive(true);
        }


        if (objectToRemoveAfterBuild != null)
        {
            // GameObject.Find returns only active objects, so an object that is already hidden is
            // left as it is.
            GameObject obj = GameObject.Find(objectToRemoveAfterBuild);
            if (obj != null)
                obj.SetActive(false);
        }
        yield break;
    }

    /// <summary>
    /// Scales from zero to targetScale over popDuration. Vector3.Lerp clamps t once it passes 1,
    /// and the final line sets the exact scale after the last frame.
    /// </summary>
    IEnumerator PopIn(GameObject obj)
    {
        Transform visual = obj.transform;
        visual.localScale = Vector3.zero;

        float elapsed = 0f;

        while (elapsed < popDuration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / popDuration;

            visual.localScale = Vector3.Lerp(
                Vector3.zero,
                targetScale,
                t
            );

            yield return null;
        }

        visual.localScale = targetScale;
    }
}
