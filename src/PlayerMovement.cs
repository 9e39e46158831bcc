using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    // Set by GameManager.KillPlayer and cleared by RespawnPlayer. Friends stop trailing while it is set.
    public bool paused;
    public SpriteRenderer sr;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
    }
}
