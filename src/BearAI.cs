/*
 * Drives one bear through a NavMeshAgent. While any active fence exists of the type chosen at
 * spawn, the bear walks to the nearest one and hits it; otherwise it chases and strikes the
 * player. Its level, from 1 to 7, sets health, damage, agent speed and the coloured label once, in
 * Start. Fence and player attacks share one cooldown timer and an isAttacking flag, which
 * EndAttack clears one second later, so only one swing runs at a time. At zero health the bear
 * drops meat, reports to TaskManager and is destroyed after three seconds.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using TMPro;

public class BearAI : MonoBehaviour
{
    public TMP_Text levelText;
    [Header("Level")]
    [Range(1,7)] public int bearLevel = 1;
    [Header("Movement")]
    public float roamRadius = 10f;
    public float roamTimer = 5f;

    [Header("Health")]
    public int maxHealth = 3;
    private int currentHealth;
    public Slider healthBar;

    [Header("Aggro")]
    public Transform player;
    public float aggroRange = 10f;
    public float loseAggroDistance = 15f;
    public float fenceAttackRange = 4f;
    /// <summary>
    /// Current fence target. It is null when no active fence of lockedFenceType exists, and that is
    /// what makes the bear go for the player.
    /// </summary>
    private FencePart targetFence;

    [Header("Attack")]
    public float attackRange = 3f;
    public float playerDamageRange = 3.5f;
    public float attackCooldown = 1.5f;
    public int damage = 1;

    [Header("Drop")]
    public GameObject meatPrefab;

    private NavMeshAgent agent;
    private Animator animator;
    private Vector3 startPos;
    /// <summary>
    /// Marks that the previous frame targeted a fence, so the first frame spent on the player can
    /// refill the cooldown.
    /// </summary>
    private bool wasTargetingFence = false;

    private float timer = 0f;
    /// <summary>
    /// Counts up only while a swing is awaited. A swing fires when the count reaches
    /// attackCooldown, and the count then resets to zero.
    /// </summary>
    private float attackTimer;
    private bool isAggro = false;
    private bool isDead = false;
    private bool isAttacking = false;

    [Header("Sound")]
    public AudioClip hitSound;
    private AudioSource audioSource;
    /// <summary>
    /// Fence type fixed once at spawn. Every later search ignores fences of any other type.
    /// </summary>
    private FencePart.FenceType lockedFenceType;
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();

        // ApplyLevelStats writes to the agent, so it has to run after the GetComponent calls
        // above.
        ApplyLevelStats();
        startPos = transform.position;
        isAggro = true;

        // These fixed values replace whatever the inspector holds. The stopping distance equals
        // attackRange, so the agent halts just where Attack is allowed to fire.
        attackRange = 3f;
        playerDamageRange = 3.5f;
        agent.stoppingDistance = attackRange;
        // Starting the timer full lets the first swing happen on the first frame the bear is in
        // range.
        attackTimer = attackCooldown;
        ChooseFenceTypeAtSpawn();
    }

    void Update()
    {
        // Without a player reference the bear does nothing at all, fence attacks included.
        if (isDead || player == null) return;
        if (healthBar != null) healthBar.value = currentHealth;

        float distance = Vector3.Distance(transform.position, player.position);
        isAggro = true;
        
        // A target that was deactivated starts a new search. If nothing qualifies, targetFence
        // stays null and the bear switches to the player.
        if (targetFence == null || !targetFence.gameObject.activeInHierarchy)
        {
            FindNearestFence();
        }

        AggroBehavior(distance);
        UpdateAnimation();
    }
    void SetLevelUI(string text, Color color)
    {
        if (levelText == null) return;

        levelText.text = text;
        levelText.color = color;
    }
    Color Hex(string hex)
    {
        Color color;
        ColorUtility.TryParseHtmlString(hex, out color);
        return color;
    }

    void ApplyLevelStats()
    {
        // The Range attribute limits only the inspector, so the clamp also catches values set from
        // code, for example 9 becomes 7.
        bearLevel = Mathf.Clamp(bearLevel, 1, 7);

        // Levels 1 and 2 leave the agent's acceleration and angular speed at their existing
        // values.
        switch (bearLevel)
        {
            case 1:
                maxHealth = 3;
                damage = 8;
                agent.speed = 3.5f;
                SetLevelUI("Level 1 Bear", Hex("#0f5209"));
                break;
            case 2:
                maxHealth = 4;
                damage = 10;
                agent.speed = 3.7f;
                SetLevelUI("Level 2 Bear", Hex("#95a40e"));
                break;
            case 3:
                maxHealth = 5;
                damage = 13;
                agent.speed = 3.9f;
                agent.acceleration = 10f;
                agent.angularSpeed = 150f;
                SetLevelUI("Level 3 Bear", Hex("#97720e"));
                break;
            case 4:
                maxHealth = 10;
                damage = 15;
                agent.speed = 4.1f;
                agent.acceleration = 10;
                agent.angularSpeed = 200f;
                SetLevelUI("Level 4 Bear", Hex("#ac3931"));
                break;
            case 5:
                maxHealth = 15;
                damage = 20;
                agent.speed = 5f;
                agent.acceleration = 15f;
                agent.angularSpeed = 200f;
                SetLevelUI("Level 5 Bear", Hex("#8b0000"));
                break;
            case 6:
                maxHealth = 20;
                damage = 25;
                agent.speed = 6f;
                agent.acceleration = 18f;
                agent.angularSpeed = 600f;
                SetLevelUI("Level 6 Bear", Hex("#4b0082"));
                break;
            case 7:
                maxHealth = 25;
                damage = 30;
                agent.speed = 8.1f;
                agent.acceleration = 25f;
                agent.angularSpeed = 900f;
                SetLevelUI("Level 7 Bear", Hex("#00008b"));
                break;
        }

        // Health always starts full, and the bar's maximum is set to match, so a new bear shows a
        // full bar.
        currentHealth = maxHealth;

        if (healthBar != null)
        {
            healthBar.maxValue = maxHealth;
            healthBar.value = currentHealth;
        }
    }
    

    /// <summary>
    /// Takes the type of the nearest active fence. For example, if the closest fence is Type2, the
    /// bear only ever attacks Type2 fences. With no active fence, Type1 is used.
    /// </summary>
    void ChooseFenceTypeAtSpawn()
    {
        FencePart[] fences = FindObjectsOfType<FencePart>();

        float closest = Mathf.Infinity;
        FencePart closestFence = null;

        foreach (FencePart fence in fences)
        {
            if (!fence.gameObject.activeInHierarchy) continue;

            float dist = Vector3.Distance(transform.position, fence.transform.position);
            if (dist < closest)
            {
                closest = dist;
                closestFence = fence;
            }
        }

        if (closestFence != null)
        {
            lockedFenceType = closestFence.fenceType;
        }
        else
        {
            lockedFenceType = FencePart.FenceType.Type1;
        }
    }

    /// <summary>
    /// Works like the spawn search but keeps only lockedFenceType fences. Clearing targetFence
    /// first means an empty result leaves it null.
    /// </summary>
    void FindNearestFence()
    {
        FencePart[] fences = FindObjectsOfType<FencePart>();

        float closestDistance = Mathf.Infinity;
        targetFence = null;

        foreach (FencePart fence in fences)
        {
            if (!fence.gameObject.activeInHierarchy) continue;
            if (fence.fenceType != lockedFenceType) continue;

            float dist = Vector3.Distance(transform.position, fence.transform.position);

            if (dist < closestDistance)
            {
                closestDistance = dist;
                targetFence = fence;
            }
        }
    }

    void AggroBehavior(float distance)
    {
        if (targetFence != null)
        {
            wasTargetingFence = true;
            // Distance is measured to the closest point on the fence's collider rather than to its
            // pivot, so a long fence is reached at its near edge. Without a collider, the pivot is
            // used.
            Collider col = targetFence.GetComponent<Collider>();
            Vector3 targetPoint = targetFence.transform.position;

            if (col != null)
            {
                targetPoint = col.ClosestPoint(transform.position);
            }

            // For example, with fenceAttackRange 4, a bear 6 units from the fence keeps walking,
            // while one 3.5 units away stops and swings.
            if (Vector3.Distance(transform.position, targetPoint) > fenceAttackRange)
            {
                isAttacking = false;
                agent.isStopped = false;
                agent.SetDestination(targetPoint);
            }
            else
            {
                AttackFence();
            }
            // Returning here means the player is ignored for as long as a fence is targeted.
            return;
        }
        if (wasTargetingFence)
        {
            // Refilling the cooldown when the bear switches from fence to player makes its first
            // strike on the player immediate once it is in range.
            attackTimer = attackCooldown;
            wasTargetingFence = false;
        }
        
        if (Vector3.Distance(transform.position, player.position) > attackRange)
        {
            isAttacking = false;
            agent.isStopped = false;
            agent.SetDestination(player.position);
        }
        else
        {
            // The path is cleared so the bear stands still while it swings.
            agent.isStopped = true;
            agent.ResetPath();
            Attack();
        }
    }
    /// <summary>
    /// Accumulates time only when no swing is running. Once the cooldown is reached, it plays the
    /// attack, applies damage 0.3 s later and frees the bear after 1 s.
    /// </summary>
    void AttackFence()
    {
        if (isAttacking) return;

        attackTimer += Time.deltaTime;

        if (attackTimer >= attackCooldown)
        {
            isAttacking = true;
            agent.isStopped = true;
            animator.SetTrigger("Attack1");
            attackTimer = 0f;

            Invoke(nameof(DamageFence), 0.3f);
            Invoke(nameof(EndAttack), 1f);
        }
    }
    /// <summary>
    /// Target and range are checked again when the hit lands, because the target may have changed
    /// or the bear may have moved during the 0.3 s delay.
    /// </summary>
    void DamageFence()
    {
        if (targetFence == null)
            return;

        Collider col = targetFence.GetComponent<Collider>();
        Vector3 targetPoint = targetFence.transform.position;

        if (col != null)
        {
            targetPoint = col.ClosestPoint(transform.position);
        }

        if (Vector3.Distance(transform.position, targetPoint) <= fenceAttackRange)
        {
            targetFence.TakeDamage(damage);

            // Dropping the reference once the hit has deactivated the fence makes Update search
            // for the next one.
            if (!targetFence.gameObject.activeInHierarchy)
            {
                targetFence = null;
            }
        }
    }
    /// <summary>
    /// Unlike fence attacks, damage to the player is applied at once when the swing starts.
    /// </summary>
    void Attack()
    {
        if (isAttacking) return;

        attackTimer += Time.deltaTime;
        if (attackTimer < attackCooldown) return;

        isAttacking = true;
        agent.isStopped = true;
        agent.ResetPath();

        animator.SetTrigger("Attack1");
        attackTimer = 0f;

        DealDamage();

        Invoke(nameof(EndAttack), 1f);
    }
    void DealDamage()
    {
        if (isDead || player == null) return;

        // playerDamageRange (3.5) is larger than attackRange (3), so a player who steps back
        // slightly after the swing begins is still hit.
        if (Vector3.Distance(transform.position, player.position) <= playerDamageRange)
        {
            PlayerHealth ph = player.GetComponent<PlayerHealth>();
            if (ph != null)
            {
                ph.TakeDamage(damage);
            }
        }
    }

    void EndAttack()
    {
        if (isDead) return;

        // These checks prevent setting isStopped on an agent that is disabled or off the NavMesh,
        // which Unity rejects with an error.
        if (agent != null && agent.isActiveAndEnabled && agent.isOnNavMesh)
        {
            agent.isStopped = false;
        }

        isAttacking = false;
    }

    /// <summary>
    /// Clears every movement bool, then sets at most one of them from the agent's velocity. Below
    /// 0.1 the bear is idle; above 2 it runs in the dominant local direction; otherwise it walks
    /// forward or back. For example, a local velocity of (0,0,3) sets Run Forward.
    /// </summary>
    void UpdateAnimation()
    {
        if (isDead) return;

        Vector3 velocity = agent.velocity;
        float speed = velocity.magnitude;

        ResetMovementBools();

        if (speed < 0.1f)
        {
            animator.SetBool("Idle", true);
            return;
        }

        // Converting the velocity to local space makes forward and right relative to the way the
        // bear faces, not to the world.
        Vector3 local = transform.InverseTransformDirection(velocity);

        float z = local.z;
        float x = local.x;

        if (speed > 2f)
        {
            if (z > 0.5f) animator.SetBool("Run Forward", true);
            else if (z < -0.5f) animator.SetBool("Run Backward", true);
            else if (x > 0.5f) animator.SetBool("Run Right", true);
            else if (x < -0.5f) animator.SetBool("Run Left", true);
        }
        else
        {
            if (z > 0.5f) animator.SetBool("WalkForward", true);
            else if (z < -0.5f) animator.SetBool("WalkBackward", true);
        }
    }

    void ResetMovementBools()
    {
        animator.SetBool("Idle", false);
        animator.SetBool("Run Forward", false);
        animator.SetBool("Run Backward", false);
        animator.SetBool("Run Left", false);
        animator.SetBool("Run Right", false);
        animator.SetBool("WalkForward", false);
        animator.SetBool("WalkBackward", false);
    }

    public void TakeDamage(int dmg)
    {
        if (isDead) return;

        currentHealth -= dmg;
        // The clamp keeps health between 0 and max for the bar. For example, 3 health hit for 5
        // becomes 0, and the bear dies.
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);

        if (healthBar != null) healthBar.value = currentHealth;

        isAggro = true;
        animator.SetTrigger("Get Hit Front");
        agent.isStopped = true;
        // If this hit kills the bear, CancelInvoke in Die removes this pending resume.
        Invoke(nameof(ResumeMovement), 0.5f);

        if (currentHealth <= 0) Die();
    }
    void ResumeMovement()
    {
        if (!isDead)
            agent.isStopped = false;
    }

    void Die()
    {
        isDead = true;
        // Cancels any pending DamageFence, EndAttack and ResumeMovement calls, so none of them
        // runs on the dead bear.
        CancelInvoke();
        if (healthBar != null) healthBar.gameObject.SetActive(false);
        if (levelText != null) levelText.gameObject.SetActive(false);

        if (hitSound != null && audioSource != null)
        {
            audioSource.PlayOneShot(hitSound);
        }

        agent.isStopped = true;
        agent.ResetPath();
        agent.enabled = false;
        
        ResetMovementBools();
        animator.SetTrigger("Death");
        
        if (meatPrefab != null)
        {
            Instantiate(
                meatPrefab,
                transform.position + Vector3.up,
                Quaternion.identity
            );
        }
        
        // The three-second delay gives the death animation and hit sound time to play before the
        // object is removed.
        Destroy(gameObject, 3f);
        
        Collider col = GetComponent<Collider>();
        // Turning the collider off stops the corpse from being hit again or blocking other
        // objects.
        if (col != null) col.enabled = false;
        

        if (TaskManager.Instance != null)
        {
            TaskManager.Instance.RegisterBearDeath();
        }
    }
}
