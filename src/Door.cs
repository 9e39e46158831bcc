/*
 * A door that opens by sacrificing followers. When OpenDoor is called on a closed door and enough
 * friends follow the player, it takes that many from the end of the GameManager's list and slides
 * each one toward a sacrifice point over sacrificeDuration. When the time is up, it hides the
 * door, explodes the friends with smoke and sound, and unlocks achievement 0. While the player is
 * in the trigger of a closed door, one sacrifice point glows for each following friend, up to
 * requiredFriends.
 */
using System.Collections.Generic;
using UnityEngine;

public class Door : MonoBehaviour
{
    GameManager gm;
    private enum DoorState {closed, opening, open};
    [Range(1, 5)]
    public int requiredFriends = 3;
    public GameObject doorPivot;
    public bool explodeLeft = true;
    public float sacrificeDuration = 3f;
    [SerializeField]
    private float sacrificeTimer;
    private DoorState state;
    public List<GameObject> sacrificePoints;
    private List<Friend> sacrifices;
    public GameObject smokeEmitter;
    // Start is called before the first frame update
    void Start()
    {
        gm = FindObjectOfType<GameManager>();
        sacrifices = new List<Friend>();
    }

    // Update is called once per frame
    void Update()
    {
        if (state == DoorState.open) { } //Do nothing
        else if (state == DoorState.closed) { } // Do nothing
        else if (state == DoorState.opening)
        {
            if(doorPivot.transform.localScale.y >= 0)
            {
                sacrificeTimer += Time.deltaTime;
                // Both sacrifices and sacrificePoints need at least requiredFriends entries.
                // OpenDoor fills sacrifices with exactly that many.
                for (int i = 0; i < requiredFriends; i++)
                {
                    sacrifices[i].FlipX(!explodeLeft);
                    // Each frame the friend is lerped from its current position with t equal to
                    // timer divided by duration, so it covers a growing share of the distance
                    // still left. Lerp clamps t, so at or past the duration the friend lands on
                    // its point.
                    Vector2 newPos = Vector2.Lerp(sacrifices[i].rb.position, sacrificePoints[i].transform.position, sacrificeTimer / sacrificeDuration);
                    sacrifices[i].rb.MovePosition(newPos);
                }
                if(sacrificeTimer > sacrificeDuration)
                {
                    doorPivot.SetActive(false);
                    foreach (Friend friend in sacrifices)
                    {
                        Instantiate(smokeEmitter, friend.transform.position, Quaternion.identity);
                        print("explode");
                        friend.Explode(explodeLeft);
                    }
                    gm.am.Play("Gore1");
                    gm.am.Play("SacrificeExplode");
                    state = DoorState.open;

                    gm.achievementStates[0] = true;
                    gm.achievements[0].enabled = true;
                }
            }
        }
    }

    public void OpenDoor()
    {
        if(state == DoorState.closed && gm.followingFriends.Count >= requiredFriends)
        {
            for (int i = 0; i < requiredFriends; i++)
            {
                // Passing false stops these friends from rejoining the player when touched. Taking
                // from the end removes the most recently collected friends.
                sacrifices.Add(gm.UnregisterFriend(false));
            }
            state = DoorState.opening;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player" && state == DoorState.closed)
        {
            SetGlowies(gm.followingFriends.Count);
            gm.am.Play("DoorEnter");
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.tag == "Player" && state == DoorState.closed)
        {
            if(gm.followingFriends.Count > 0)
            {
                // When no friend follows, entering lit no points, so there is nothing to turn off
                // on exit.
                SetGlowies(0);
            }
        }
    }

    private void SetGlowies(int _howMany)
    {
        for (int i = 0; i < requiredFriends; i++)
        {
            if (i < _howMany)
            {
                sacrificePoints[i].GetComponent<SpriteRenderer>().enabled = true;
            }
            else
            {
                sacrificePoints[i].GetComponent<SpriteRenderer>().enabled = false;
            }
        }
    }
}
