/*
 * Animates a UI panel opening by widening its RectTransform in fixed steps, from zero to its
 * authored width. It plays a slide sound once per opening and reveals the listed objects only when
 * the panel is fully open. Close collapses and hides the panel so that activating it again replays
 * the animation, and FinishedOpening lets other scripts wait for the animation to end.
 */
using UnityEngine;

public class DialogBox : MonoBehaviour
{

    GameManager gm;
    [Header("Configuration")]
    [Range(0.01f, 0.5f)]
    public float openSpeed = 0.03f;
    [Range(1, 300f)]
    public float openIncrement = 150f;
    public GameObject[] objectsToActivate;
    RectTransform rt;
    bool opened, audioPlayed;
    float finalWidth, openTimer, y;
    // Start is called before the first frame update
    void Start()
    {
        gm = FindObjectOfType<GameManager>();
        rt = GetComponent<RectTransform>();
        // The authored width is stored before the panel collapses to zero, because it is the width
        // that opening stops at.
        finalWidth = rt.rect.width;
        rt.sizeDelta = new Vector2(0, rt.rect.height);
        y = rt.rect.height;
        DisableObjects();
    }

    // Update is called once per frame
    void Update()
    {
        if (!opened)
        {
            if (!audioPlayed)
            {
                gm.am.Play("Slide");
                audioPlayed = true;
            }
            openTimer += Time.deltaTime;
            // Example: with a width of 500 and the default increment of 150, the width grows to
            // 150, 300, 450 and 600, one step each time more than openSpeed seconds pass, and is
            // then clamped back to 500.
            if (openTimer > openSpeed)
            {
                rt.sizeDelta = new Vector2(rt.rect.width + openIncrement, y);
                openTimer = 0;
                if (rt.rect.width >= finalWidth)
                {
                    rt.sizeDelta = new Vector2(finalWidth, y);
                    opened = true;
                    ActivateObjects();
                }

            }
        }
    }

    void ActivateObjects()
    {
        foreach (GameObject item in objectsToActivate)
        {
            item.SetActive(true);
        }
    }

    void DisableObjects()
    {
        foreach (GameObject item in objectsToActivate)
        {
            item.SetActive(false);
        }
    }

    public void Close()
    {
        // Start runs only once, so the collapsed width and both flags are reset here for the next
        // activation to animate again.
        rt.sizeDelta = new Vector2(0, rt.rect.height);
        opened = false;
        audioPlayed = false;
        DisableObjects();
        gameObject.SetActive(false);
    }

    public bool FinishedOpening()
    {
        return opened;
    }
}
