/*
 * Patrols an enemy back and forth along the ground. Each physics step it moves along its local
 * right and checks small circles at two child points against the ground layers. It turns around
 * when there is no ground ahead or when it touches a wall, and in the editor both circles are
 * drawn while the enemy is selected.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{

    public float speed = 6f;
    public float distance = 0.25f;

    GameManager gm;
    bool movingRight = true;
    [Header("Assign this with tag 'ground'")]
    public bool touchingWall;
    public bool touchingGround;
    public LayerMask whatIsGround;

    public Transform wallDetection;
    public Transform groundDetection;

    // Start is called before the first frame update
    void Start()
    {
        gm = FindObjectOfType<GameManager>();
        // Children with these exact names replace any transforms assigned in the Inspector.
        wallDetection = gameObject.transform.Find("wallDetection");
        if(wallDetection == null)
        {
            print("No wallDetection gameObject on Enemy");
        }
        groundDetection = gameObject.transform.Find("groundDetection");
        if (groundDetection == null)
        {
            print("No groundDetection gameObject on Enemy");
        }
    }

    void FixedUpdate()
    {
        // Translate works in local space, so after the 180 degree turn about y the same call moves
        // the enemy the other way.
        transform.Translate(Vector2.right * speed * Time.deltaTime);
        
        touchingWall = Physics2D.OverlapCircle(wallDetection.position, distance, whatIsGround);
        touchingGround = Physics2D.OverlapCircle(groundDetection.position, distance, whatIsGround);
        // The enemy turns on every step where this condition holds. After one turn the checks must
        // be clear of the wall or ledge, or the enemy flips back again on the next step.
        if(!touchingGround || touchingWall)
        {
            if (movingRight)
            {
                transform.eulerAngles = new Vector3(0, -180, 0);
                movingRight = false;
            } 
            else
            {
                transform.eulerAngles = new Vector3(0, 0, 0);
                movingRight = true;
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(groundDetection.transform.position, distance);

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(wallDetection.transform.position, distance);
    }
        
}
