/*
 * Swings a gate around its local Y axis based on how close the player is to detectionCenter. The
 * gate is closed at maxDistance or farther, fully open at openDistance or closer, and partly open
 * in between. The swing direction is chosen once, when the player comes within maxDistance, from
 * which side of the gate they are on. It is kept until they move out of range again, so the gate
 * does not flip while they walk through.
 */
using UnityEngine;

public class ProximityGate : MonoBehaviour
{
    [Header("References")]
    public Transform player;
    public Transform detectionCenter;

    [Header("Distance Settings")]
    public float maxDistance = 10f;
    public float openDistance = 4f;

    public float openAngle = 90f;
    [Header("Rotation Settings")]
    public float closedAngle = 0f;

    public float rotationSpeed = 5f;

    private float currentDirection = 1f;
    private bool directionLocked = false;

    void Start()
    {
        if (player == null)
        {
            GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
            if (playerObj != null)
                player = playerObj.transform;
        }
    }

    void Update()
    {
        if (player == null || detectionCenter == null) return;

        float distance = Vector3.Distance(player.position, detectionCenter.position);

        // 🔥 Nur einmal entscheiden wenn Spieler in Range zur öffnet
        if (distance <= maxDistance && !directionLocked)
        {
            // The side is read in the gate's own space. A player on the positive-z side gives
            // direction -1, so the gate swings to the negative angle.
            Vector3 localPos = transform.InverseTransformPoint(player.position);

            currentDirection = localPos.z >= 0 ? -1f : 1f;
            directionLocked = true;
        }

        // Falls wieder weit weg → zurücksetzen
        if (distance > maxDistance)
        {
            directionLocked = false;
        }

        // The bounds are reversed so that nearer means more open. With defaults 10 and 4, a
        // distance of 7 gives t = 0.5 and a target of 45 degrees times the direction. Beyond 10
        // gives 0, and under 4 gives 1.
        float t = Mathf.InverseLerp(maxDistance, openDistance, distance);

        float targetAngle = Mathf.Lerp(
            closedAngle,
            openAngle * currentDirection,
            t
        );

        Quaternion targetRotation = Quaternion.Euler(0, targetAngle, 0);

        // Eases towards the target angle. A higher rotationSpeed covers a larger share of the
        // remaining turn each frame.
        transform.localRotation = Quaternion.Slerp(
            transform.localRotation,
            targetRotation,
            Time.deltaTime * rotationSpeed
        );
    }
}
