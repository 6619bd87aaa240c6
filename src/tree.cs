/*
 * Choppable tree: damage counts health down, and at zero it spawns a log above itself, hides, and
 * comes back after respawnDelay seconds. It hides by disabling its renderers and colliders instead
 * of being destroyed, so the respawn coroutine on this object keeps running and the tree can't be
 * hit while it is gone.
 */
using UnityEngine;

public class Tree : MonoBehaviour
{
    public int health = 3;

    public GameObject logPrefab;
    public Material logMaterial;

    /// <summary>
    /// Shared fallbacks for every tree whose own prefab or material is left empty.
    /// </summary>
    public static GameObject defaultLogPrefab;
    public static Material defaultLogMaterial;

    public float respawnDelay = 15f;

    private int startHealth;
    private Vector3 startPosition;
    private Quaternion startRotation;

    private Renderer[] renderers;
    private Collider[] colliders;

    void Start()
    {
        startHealth = health;
        startPosition = transform.position;
        startRotation = transform.rotation;

        // Cached once in Start, children included; SetTreeVisible toggles exactly these.
        renderers = GetComponentsInChildren<Renderer>();
        colliders = GetComponentsInChildren<Collider>();
    }

    public void TakeDamage(int damage)
    {
        health -= damage;

        if (health <= 0)
        {
            DropItem();
        }
    }

    void DropItem()
    {
        GameObject prefab = logPrefab != null ? logPrefab : defaultLogPrefab;
        Material material = logMaterial != null ? logMaterial : defaultLogMaterial;

        if (prefab != null)
        {
            GameObject log = Instantiate(
                prefab,
                transform.position + Vector3.up,
                Quaternion.identity
            );

            // The chosen material, if there is one, replaces the material on every renderer of the
            // new log.
            if (material != null)
            {
                foreach (Renderer r in log.GetComponentsInChildren<Renderer>())
                {
                    r.material = material;
                }
            }
        }

        SetTreeVisible(false);

        StartCoroutine(RespawnTree());
    }

    System.Collections.IEnumerator RespawnTree()
    {
        yield return new WaitForSeconds(respawnDelay);

        transform.position = startPosition;
        transform.rotation = startRotation;

        health = startHealth;

        SetTreeVisible(true);
    }

    void SetTreeVisible(bool visible)
    {
        foreach (Renderer r in renderers)
        {
            r.enabled = visible;
        }

        foreach (Collider c in colliders)
        {
            c.enabled = visible;
        }
    }
}
