/*
 * Shows a book's dialog panel the first time the player touches the book and hides the book's
 * sprite. On Submit, once the panel's DialogBox reports that it has finished opening, it hides the
 * panel and destroys the book.
 */
using UnityEngine;

public class Book : MonoBehaviour
{
    bool dialogDisplayed;
    public GameObject bookPanel;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Submit")){
            if (bookPanel.GetComponent<DialogBox>().FinishedOpening())
            {
                bookPanel.SetActive(false);
                Destroy(gameObject);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player" & !dialogDisplayed){
            EnableDialogBox();
        }
    }

    private void EnableDialogBox(){
        dialogDisplayed = true;
        bookPanel.SetActive(true);
        GetComponentInChildren<SpriteRenderer>().enabled = false;
    }


}
