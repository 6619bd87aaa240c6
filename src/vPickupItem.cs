/*
 * Hides a pickup and plays its clip when the player touches it, then destroys the object once the
 * clip has played.
 */
using UnityEngine;

public class vPickupItem : MonoBehaviour
{
    AudioSource _audioSource;
    public AudioClip _audioClip;
    public GameObject _particle;
    // Start is called before the first frame update
    void Start()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Hiding the renderers instead of destroying the object at once keeps this AudioSource
            // alive long enough to finish the sound.
            // Disabling the colliders keeps a second touch from playing the sound again.
            foreach (Renderer r in GetComponentsInChildren<Renderer>()) { r.enabled = false; }
            foreach (Collider c in GetComponentsInChildren<Collider>()) { c.enabled = false; }
            _audioSource.PlayOneShot(_audioClip);
            Destroy(gameObject, _audioClip.length);
        }
    }
}
