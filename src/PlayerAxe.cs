/*
 * Turns a left click into an axe swing that damages Tree and BearAI targets. Attack clears
 * canAttack, plays the animation and sound, and uses Invoke to schedule ResetAttack after
 * attackCooldown, so clicks during the cooldown are ignored. areaDamageUnlocked chooses the hit
 * mode. SingleHit casts rays at three heights and damages the first tree or bear it finds, then
 * stops. AreaHit damages every distinct tree and bear inside a sphere ahead that also falls within
 * a forward cone. UnlockAreaDamage switches between the modes at runtime, and each hit spawns a
 * short-lived effect and a sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAxe : MonoBehaviour
{
    [Header("Attack")]
    public float range = 3f;
    public int damage = 1;
    public float attackCooldown = 1f;

    [Header("Area Damage Upgrade")]
    public bool areaDamageUnlocked = false;
    public float areaRadius = 1.5f;
    public float attackAngle = 90f;

    [Header("Animation")]
    public Animator animator;

    [Header("Effects")]
    public GameObject woodHitEffect;
    public GameObject bloodHitEffect;

    [Header("Sounds")]
    public AudioClip attackSound;
    public AudioClip woodHitSound;
    public AudioClip bloodHitSound;

    private AudioSource audioSource;
    private bool canAttack = true;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && canAttack)
        {
            Attack();
        }
    }

    void Attack()
    {
        canAttack = false;

        // Playing from normalized time 0 restarts the swing even if the previous one is still
        // running.
        if (animator != null)
            animator.Play("Attack", 0, 0f);

        if (attackSound != null && audioSource != null)
            audioSource.PlayOneShot(attackSound);

        if (areaDamageUnlocked)
        {
            AreaHit();
        }
        else
        {
            SingleHit();
        }

        // Scheduled after the hit is resolved, so an attackCooldown of 1 allows at most one swing
        // per second.
        Invoke(nameof(ResetAttack), attackCooldown);
    }

    void SingleHit()
    {
        // Ray heights in units above the transform origin; the lowest rays are tried first.
        float[] heights = new float[]
        {
            0.6f,
            1.2f,
            1.8f
        };

        foreach (float height in heights)
        {
            RaycastHit[] hits = Physics.RaycastAll(
                transform.position + Vector3.up * height,
                transform.forward,
                range
            );

            // RaycastAll returns hits in no fixed order, so they are sorted nearest first.
            Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));

            // A collider that belongs to neither a tree nor a bear is passed over, so a target
            // behind it can still be hit.
            foreach (RaycastHit hit in hits)
            {
                Tree tree = hit.transform.GetComponentInParent<Tree>();
                if (tree != null)
                {
                    tree.TakeDamage(damage);
                    SpawnEffect(woodHitEffect, hit.point, hit.normal);
                    PlaySound(woodHitSound);
                    // The return ends the whole method, so one swing damages at most one target;
                    // the higher rays run only when the lower ones found nothing. When a collider
                    // has both components, the tree is checked first.
                    return;
                }

                BearAI bear = hit.transform.GetComponentInParent<BearAI>();
                if (bear != null)
                {
                    bear.TakeDamage(damage);
                    SpawnEffect(bloodHitEffect, hit.point, hit.normal);
                    PlaySound(bloodHitSound);
                    return;
                }
            }
        }
    }

    void AreaHit()
    {
        // With the defaults, the 1.5-radius sphere is centred 3 units ahead, so it spans about 1.5
        // to 4.5 units along the facing direction.
        Vector3 center = transform.position + transform.forward * range;

        Collider[] hits = Physics.OverlapSphere(center, areaRadius);

        // One object can own several colliders, so the sets make sure it takes damage only once
        // per swing.
        HashSet<Tree> hitTrees = new HashSet<Tree>();
        HashSet<BearAI> hitBears = new HashSet<BearAI>();

        foreach (Collider hit in hits)
        {
            // The angle is measured to the collider's transform position, vertical offset
            // included; an attackAngle of 90 accepts targets within 45 degrees of forward.
            Vector3 dir = hit.transform.position - transform.position;
            float angle = Vector3.Angle(transform.forward, dir);

            if (angle > attackAngle / 2f)
                continue;

            Tree tree = hit.GetComponentInParent<Tree>();
            if (tree != null && !hitTrees.Contains(tree))
            {
                hitTrees.Add(tree);
                tree.TakeDamage(damage);

                Vector3 effectPos = hit.ClosestPoint(transform.position);
                // Both the effect position and the normal face back toward the player because
                // overlap results carry no surface normal.
                SpawnEffect(woodHitEffect, effectPos, -transform.forward);
                PlaySound(woodHitSound);
            }

            BearAI bear = hit.GetComponentInParent<BearAI>();
            if (bear != null && !hitBears.Contains(bear))
            {
                hitBears.Add(bear);
                bear.TakeDamage(damage);

                Vector3 effectPos = hit.ClosestPoint(transform.position);
                SpawnEffect(bloodHitEffect, effectPos, -transform.forward);
                PlaySound(bloodHitSound);
            }
        }
    }

    public void UnlockAreaDamage()
    {
        areaDamageUnlocked = true;
    }

    void ResetAttack()
    {
        canAttack = true;
    }

    void PlaySound(AudioClip clip)
    {
        if (clip != null && audioSource != null)
            audioSource.PlayOneShot(clip);
    }

    void SpawnEffect(GameObject effectPrefab, Vector3 position, Vector3 normal)
    {
        if (effectPrefab == null)
            return;

        // The effect faces along the normal and is pushed 0.1 units off the surface so it does not
        // sink into the hit object.
        Quaternion rotation = Quaternion.LookRotation(normal);

        GameObject effect = Instantiate(
            effectPrefab,
            position + normal * 0.1f,
            rotation
        );

        // Each effect is removed after 1 second, however long its own animation runs.
        Destroy(effect, 1f);
    }

    void OnDrawGizmosSelected()
    {
        // The area gizmo is drawn only while the area mode is active.
        if (!areaDamageUnlocked)
            return;

        Gizmos.color = Color.red;

        Vector3 center = transform.position + transform.forward * range;

        Gizmos.DrawWireSphere(center, areaRadius);
    }
}
