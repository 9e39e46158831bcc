/*
 * A collectible follower. Touching the player registers it with the GameManager, and from then on
 * each physics step it replays the player's recorded positions, with a delay that grows with its
 * place in line. It can be thrown as a dynamic body that returns to a kinematic trigger once it
 * stops moving vertically, and it can burst into physics fragments.
 */
using UnityEngine;

public class Friend : MonoBehaviour
{

    GameManager gm;
    bool following, firstTimeCollected = true, canFollow = true;
    public Rigidbody2D rb;
    SpriteRenderer sr;
    private int frameDelay = 7, frameTimer, index;
    float prevX;
    public GameObject bits;
    // Start is called before the first frame update
    void Start()
    {
        gm = FindObjectOfType<GameManager>();
        rb = GetComponent<Rigidbody2D>();
        sr = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
    }
  
    void FixedUpdate()
    {
        if(following && !gm.player.paused){
            // index starts at 1. The friend first waits frameDelay * index + 1 physics steps, then
            // each step moves to the history entry frameDelay * index from the end, so the first
            // friend trails 7 steps behind and the second 14.
            if (frameTimer >= (frameDelay * index) + 1)
            {
                rb.MovePosition(gm.playerPosHistory[gm.playerPosHistory.Count - (frameDelay * index)]);
            }
            else
            {
                frameTimer++;
            }

            // The sprite flips only when x actually changes, so a friend standing still keeps its
            // last facing.
            if (rb.position.x > prevX && sr.flipX == true){
                sr.flipX = false;
            } else if(rb.position.x < prevX && sr.flipX == false) {
                sr.flipX = true;
            }
            prevX = rb.position.x;
        }
    }

    public void Unfollow(bool _canFollow)
    {
        following = false;
        // False keeps the friend from rejoining until canFollow is set true again, as SetItAllBack
        // does.
        canFollow = _canFollow;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player" && !following && canFollow)
        {
            following = true;
            gm.RegisterFriend(this);
            gm.am.Play("FriendPickup");
            // collectedFriends counts each friend only once, even if it is lost and picked up
            // again.
            if (firstTimeCollected)
            {
                gm.collectedFriends++;
                firstTimeCollected = false;
            }
        }
    }

    public void SetIndex(int _index){
        index = _index;
    }

    public void Explode(bool explodeLeft)
    {
        gm.am.Play("FriendDeath1");
        GameObject spawnedBits = Instantiate(bits, transform.position, new Quaternion());
        Rigidbody2D[] fragments = spawnedBits.GetComponentsInChildren<Rigidbody2D>();
        foreach (Rigidbody2D fragment in fragments)
        {
            int direction = 1;
            if (!explodeLeft){
                direction = -1;
            }
            // direction flips the x range, so fragments fly left when explodeLeft is true and right
            // otherwise. The vertical spread is the same either way.
            fragment.AddForce(new Vector2(Random.Range(-60 * direction, 0), Random.Range(-30, 30)), ForceMode2D.Impulse);
        }
        Destroy(gameObject);
    }

    public void Explode()
    {
        gm.am.Play("FriendDeath1");
        GameObject spawnedBits = Instantiate(bits, transform.position, new Quaternion());
        Rigidbody2D[] fragments = spawnedBits.GetComponentsInChildren<Rigidbody2D>();
        foreach (Rigidbody2D fragment in fragments)
        {
            fragment.AddForce(new Vector2(Random.Range(-60, 60), Random.Range(-60, 60)), ForceMode2D.Impulse);
        }
        Destroy(gameObject);
    }

    public void Throw(Vector2 startPos)
    {
        transform.position = startPos;
        // The friend is drawn at sorting order 21 while airborne and goes back to 19 when it
        // settles.
        sr.sortingOrder = 21;
        rb.bodyType = RigidbodyType2D.Dynamic;
        // The collider stays a trigger for 0.05 seconds before turning solid, and the first settle
        // check runs after 1 second.
        Invoke("DisableColliderTrigger", 0.05f);
        Invoke("SetItAllBack", 1.0f);

        // The horizontal force takes its sign and size from the player's x scale, so the throw
        // goes the way the player faces.
        rb.AddForce(new Vector2(gm.player.transform.localScale.x * 20, 5), ForceMode2D.Impulse);
    }

    void DisableColliderTrigger()
    {
        GetComponent<CircleCollider2D>().isTrigger = false;
    }

    void SetItAllBack(){
        // Settled means a vertical speed between -0.1 and 0.1. Otherwise the check repeats every
        // 0.2 seconds.
        if(rb.velocity.y < 0.1f && rb.velocity.y > -0.1f){
            sr.sortingOrder = 19;
            rb.velocity = new Vector2(0, 0);
            transform.rotation = new Quaternion();
            rb.angularVelocity = 0;
            rb.bodyType = RigidbodyType2D.Kinematic;
            GetComponent<CircleCollider2D>().isTrigger = true;
            canFollow = true;
        }else{
            Invoke("SetItAllBack", 0.2f);
        }
    }

    public void FlipX(bool _flip)
    {
        sr.flipX = _flip;
    }
}
