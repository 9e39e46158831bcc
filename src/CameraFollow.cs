/*
 * Keeps the camera at a fixed offset from the player each frame, after movement has run, and plays
 * a shake animation when asked.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Vector3 offset = new Vector3(0, 3.5f, -100f);
    public Transform player;
    Animator anim;

    void Start()
    {
        player = FindObjectOfType<PlayerMovement>().transform;
        anim = gameObject.GetComponent<Animator>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // The z value comes from the offset alone, so the camera's depth never follows the player.
        transform.position = new Vector3(player.position.x + offset.x, player.position.y + offset.y, offset.z);
    }

    public void CameraShake(){
        anim.SetTrigger("cameraShake");
    }
    
}
