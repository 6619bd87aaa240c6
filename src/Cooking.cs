/*
 * Runs a cooking station from three zone flags that the EnterZone and ExitZone overrides set.
 * While the player stands in the raw zone, Update moves raw beef from the Inventory onto a visible
 * raw stack, one piece per tick. CookLoop, a coroutine started once in Start, turns the top raw
 * piece into a cooked piece every cookDelay seconds while the player is at the fireplace or
 * auto-cooking is unlocked. Standing in the cooked zone takes cooked pieces back into the
 * Inventory, one per tick. The rawStack and cookedStack counters track the child objects under the
 * two stack points, and the fire particles and looping sound follow isCooking.
 */
using UnityEngine;
using System.Collections;

public class Cooking : ZoneSystem
{
    public Inventory playerInventory;

    public Transform rawStackPoint;
    public Transform cookedStackPoint;

    public GameObject rawPrefab;
    public GameObject cookedPrefab;

    public ParticleSystem fireFX;
    public AudioSource fireAudio;
    public AudioClip fireClip;
    public float audioFadeSpeed = 2f;

    /// <summary>
    /// Seconds needed to cook one piece. ReduceCookDelay lowers it, but never below 0.1.
    /// </summary>
    private float cookDelay = 0.75f;
    /// <summary>
    /// A single tick interval is shared by adding raw beef and collecting cooked beef.
    /// </summary>
    public float interactDelay = 0.1f;

    private bool playerInRawZone;
    private bool playerInCookZone;
    private bool playerInFireplaceZone;

    public bool autoCookingUnlocked = false;

    /// <summary>
    /// Set to 0.1 by CookLoop after each cooked piece and counted down in Update, so a freshly
    /// cooked piece cannot be collected on the same tick.
    /// </summary>
    private float cookedPickupBlockTimer = 0f;

    private float interactTimer;
    private int rawStack;
    private int cookedStack;

    /// <summary>
    /// Cooking needs a heat source (the player at the fireplace or the unlock) and at least one raw
    /// piece. CookLoop and HandleAudio both read this every frame.
    /// </summary>
    private bool isCooking => (playerInFireplaceZone || autoCookingUnlocked) && rawStack > 0;

    void Start()
    {
        playerInventory = FindFirstObjectByType<Inventory>();
        SetupAudio();
        StartCoroutine(CookLoop());
    }

    void Update()
    {
        HandleAudio();

        if (interactTimer > 0f)
            interactTimer -= Time.deltaTime;

        if (cookedPickupBlockTimer > 0f)
            cookedPickupBlockTimer -= Time.deltaTime;

        // One tick serves both zones. With the default 0.1, a player in the raw zone carrying 5
        // beef hands over all of them in about half a second.
        if (interactTimer <= 0f)
        {
            if (playerInRawZone)
                TryAddRaw();

            if (playerInCookZone)
                TryCollectCooked();

            interactTimer = interactDelay;
        }
    }

    IEnumerator CookLoop()
    {
        while (true)
        {
            if (isCooking)
            {
                if (fireFX != null && !fireFX.isPlaying)
                    fireFX.Play();

                yield return new WaitForSeconds(cookDelay);

                // Checked again after the wait, so leaving the fireplace during the delay cancels
                // that piece.
                if (isCooking)
                {
                    rawStack--;
                    cookedStack++;

                    RemoveTop(rawStackPoint);
                    SpawnCooked();

                    cookedPickupBlockTimer = 0.1f;
                }
            }
            else
            {
                if (fireFX != null && fireFX.isPlaying)
                    fireFX.Stop();

                // When idle, the loop waits a single frame so the condition is checked again every
                // frame.
                yield return null;
            }
        }
    }

    public void UnlockAutoCooking()
    {
        autoCookingUnlocked = true;
    }

    /// <summary>
    /// For example, 0.75 minus 0.3 gives 0.45. Repeated reductions stop at 0.1.
    /// </summary>
    public void ReduceCookDelay(float amount)
    {
        cookDelay -= amount;
        cookDelay = Mathf.Max(0.1f, cookDelay);
    }

    void SetupAudio()
    {
        // Without both the source and the clip, no audio is set up. HandleAudio makes the same
        // check.
        if (fireAudio == null || fireClip == null) return;

        fireAudio.clip = fireClip;
        fireAudio.loop = true;
        fireAudio.playOnAwake = false;
        fireAudio.volume = 0f;
    }

    void HandleAudio()
    {
        if (fireAudio == null || fireClip == null) return;

        if (isCooking)
        {
            if (!fireAudio.isPlaying)
            {
                fireAudio.volume = 0f;
                fireAudio.Play();
            }

            float target = 0.1f; // dein gewünschtes Volume
            // Fades towards 0.1 at audioFadeSpeed per second. With 2, the fade-in takes 0.05
            // seconds.
            fireAudio.volume = Mathf.MoveTowards(
                fireAudio.volume,
                target,
                Time.deltaTime * audioFadeSpeed
            );
        }
        else
        {
            fireAudio.volume = Mathf.MoveTowards(
                fireAudio.volume,
                0f,
                Time.deltaTime * audioFadeSpeed
            );

            // The sound stops only after the volume reaches zero, so the fade-out is heard before
            // silence.
            if (fireAudio.volume <= 0f && fireAudio.isPlaying)
            {
                fireAudio.Stop();
            }
        }
    }

    void TryAddRaw()
    {
        if (playerInventory == null) return;
        if (playerInventory.rawBeefCount <= 0) return;

        // One beef leaves the inventory per tick, and the counter rises before SpawnRaw so the
        // height offset uses the new count.
        playerInventory.rawBeefCount--;
        rawStack++;

        SpawnRaw();
    }

    void TryCollectCooked()
    {
        if (playerInventory == null) return;
        if (cookedStack <= 0) return;

        // 🔥 WICHTIG: verhindert instant pickup nach Cooking
        if (cookedPickupBlockTimer > 0f) return;

        playerInventory.AddCookedBeef(1);
        cookedStack--;

        RemoveTop(cookedStackPoint);
    }

    void SpawnRaw()
    {
        // Pieces rise 0.08 units per item. The third raw piece (rawStack 3) spawns 0.24 above the
        // stack point, and the first spawns 0.08 above it.
        Vector3 pos = rawStackPoint.position + Vector3.up * (rawStack * 0.08f);
        Instantiate(rawPrefab, pos, Quaternion.identity, rawStackPoint);
    }

    void SpawnCooked()
    {
        Vector3 pos = cookedStackPoint.position + Vector3.up * (cookedStack * 0.08f);
        Instantiate(cookedPrefab, pos, Quaternion.identity, cookedStackPoint);
    }

    void RemoveTop(Transform stack)
    {
        if (stack.childCount > 0)
        {
            // Removes the last child, which is the most recently spawned piece. Nothing happens on
            // an empty stack.
            Destroy(stack.GetChild(stack.childCount - 1).gameObject);
        }
    }

    public override void EnterZone(ZoneType zoneType)
    {
        // Zone types not listed here are ignored.
        switch (zoneType)
        {
            case ZoneType.Raw:
                playerInRawZone = true;
                break;

            case ZoneType.Cooked:
                playerInCookZone = true;
                break;

            case ZoneType.Fireplace:
                playerInFireplaceZone = true;
                break;
        }
    }

    public override void ExitZone(ZoneType zoneType)
    {
        switch (zoneType)
        {
            case ZoneType.Raw:
                playerInRawZone = false;
                break;

            case ZoneType.Cooked:
                playerInCookZone = false;
                break;

            case ZoneType.Fireplace:
                playerInFireplaceZone = false;
                break;
        }
    }
}
