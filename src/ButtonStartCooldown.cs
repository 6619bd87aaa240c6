/*
 * Keeps a button non-interactive for a set number of seconds after start, then enables it, and
 * logs each click. If no button is assigned, it uses the one on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ButtonStartCooldown : MonoBehaviour
{
    [SerializeField] private float waitTimeAtStart = 2f;

    [SerializeField] private Button myButton;

    void Start()
    {
        if (myButton == null)
        {
            myButton = GetComponent<Button>();
        }

        myButton.onClick.AddListener(OnButtonClick);

        StartCoroutine(EnableButtonAfterTime());
    }

    IEnumerator EnableButtonAfterTime()
    {
        myButton.interactable = false;

        // Scaled time, so with time scale 0 the button stays disabled.
        yield return new WaitForSeconds(waitTimeAtStart);
        
        myButton.interactable = true;   
    }

    void OnButtonClick()
    {
        Debug.Log("Button wurde geklickt!");
    }
}
