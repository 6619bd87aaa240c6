/*
 * Plays the door's open animation when any collider enters this trigger and the close animation
 * when one leaves. It does this by switching two opposite Animator bools, and it reacts to any
 * collider, not only the player.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    public Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        anim = this.GetComponent<Animator>();
    }
    private void OnTriggerEnter(Collider other)
    {
        anim.SetBool("DoorOpen", true);
        anim.SetBool("DoorClose", false);
    }
    private void OnTriggerExit(Collider other)
    {
        anim.SetBool("DoorOpen", false);
        anim.SetBool("DoorClose", true);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
