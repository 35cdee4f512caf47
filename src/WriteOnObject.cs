/*
 * Lets the player read a sign. Entering its trigger shows a prompt, pressing E toggles a dialog
 * box filled with dialog, and leaving hides both. The trigger callbacks set playerInRange, which
 * gates the key check in Update. The prompt text switches between reading and closing to match the
 * box.
 */
using UnityEngine;
using UnityEngine.UI;

public class WriteOnObject : MonoBehaviour
{
    public GameObject dialogBox;
    public Text dialogText;
    public Text pressButton;
    public string dialog;
    public bool playerInRange;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.E) && playerInRange == true)
        {
            // The box's own active state decides whether this press opens or closes it.
            if (dialogBox.activeInHierarchy)
            {
                dialogBox.SetActive(false);
                pressButton.text = "Press E to read";
            }
            else 
            {
                dialogBox.SetActive(true);
                pressButton.text = "Press E to close";
                // The text is refilled on each open, so a changed dialog shows the next time the
                // box opens.
                dialogText.text = dialog;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other) 
    {
        if (other.CompareTag("Player"))
        {
            playerInRange = true;
            pressButton.text = "Press E to read";
            pressButton.gameObject.SetActive(true);
        }
    }

    private void OnTriggerExit2D(Collider2D other) 
    {
        if (other.CompareTag("Player"))
        {
            playerInRange = false;
            // Leaving also closes an open box. The prompt text is reset to the reading prompt on
            // the next entry.
            dialogBox.SetActive(false);
            pressButton.gameObject.SetActive(false);
        }
    }
}
