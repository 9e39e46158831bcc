/*
 * Holds the level state that the other scripts share: a pausable clock, a rolling history of
 * player positions for followers to replay, and the ordered list of following friends. It also
 * keeps the coin and friend counters and the achievement flags with their animators. It runs the
 * death and respawn cycle and starts background music by scene name once the AudioManager is
 * found.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// time and deltaTime advance only while the manager's own paused flag, set through PauseGame,
    /// is false. While paused, deltaTime reads zero.
    /// </summary>
    public float time { get; private set; }
    public float deltaTime { get; private set; }
    public AudioManager am;
    public PlayerMovement player;
    public CameraFollow cam;
    private bool paused;

    public List<Vector2> playerPosHistory;
    public int playerHistoryLength = 120;
    public List<Friend> followingFriends;
    public Transform respawnPoint;
    private bool respawnCalled;

    [Header("End Level Stat and Achievement Related Variables")]
    public int currentItems;
    public int maxItems, collectedFriends, totalFriends, friendsThrownCounter, secretCounter;
    public GameObject[] items;
    [Header("Achievements")]
    public List<Animator> achievements;
    public bool[] achievementStates;

    // Start is called before the first frame update
    void Start()
    {
        player = FindObjectOfType<PlayerMovement>();
        cam = FindObjectOfType<CameraFollow>();
        playerPosHistory = new List<Vector2>();
        followingFriends = new List<Friend>();
        items = GameObject.FindGameObjectsWithTag("Coin");
        foreach (GameObject item in items)
        {
            maxItems++;
        }
        collectedFriends = 0;
        totalFriends = FindObjectsOfType<Friend>().Length;
        // The shown code sets slot 0 when the door opens, slots 6 to 8 for the first, half and all
        // coins, and slot 9 after more than 20 throws.
        achievementStates = new bool[10];

        // The AudioManager lookup and the start of the music both wait for LateStart.
        Invoke("LateStart", 0.1f); //Audio Manager fix
    }

    private void LateStart()
    {
        am = FindObjectOfType<AudioManager>();
        StartBGM();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        if (!paused)
        {
            time += Time.deltaTime;
            deltaTime = Time.deltaTime;
        }
        else
        {
            deltaTime = 0;
        }

        if (player != null){
            if (player.paused)
            {
                if (Input.GetButtonDown("Jump") || Input.GetButtonDown("Submit"))
                {
                    // respawnCalled blocks extra invokes from repeated presses during the 0.5
                    // second delay. RespawnPlayer clears it.
                    if (!respawnCalled)
                    {
                        Invoke("RespawnPlayer", 0.5f);
                        respawnCalled = true;
                    }
                }
            }
        }

        AchievementCheck();
    }

    void AchievementCheck() {//Accessed from update. Checks if complex achievements are fulfilled
        if (friendsThrownCounter > 20 & !achievementStates[9])
        {
            achievements[9].enabled = true;
            achievementStates[9] = true;
        }
    }

    void StartBGM(){
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            am.FadeinBGM("MainMenuBGM");
        }
        else if (SceneManager.GetActiveScene().name == "Scene 1")
        {
            am.FadeinBGM("Level1BGM");
            am.Stop("MainMenuBGM");
        }
        else
        {
            am.FadeinBGM("Level1BGM");
        }
    }

    void FixedUpdate()
    {
        if (player)
        {
            // One entry is added each physics step, 0.4 below the player's position. Past
            // playerHistoryLength entries the oldest is dropped, so the list holds only the most
            // recent steps.
            playerPosHistory.Add(new Vector2(player.transform.position.x, player.transform.position.y - 0.4f));
            if (playerPosHistory.Count > playerHistoryLength)
            {
                playerPosHistory.RemoveAt(0);
            }
        }
    }

    public void PauseGame(bool _state)
    {
        paused = _state;
    }

    public void RegisterFriend(Friend _friend){
        followingFriends.Add(_friend);
        // The index is the count after adding, so the first friend gets 1, which Friend uses to
        // scale its following delay.
        _friend.SetIndex(followingFriends.Count);
    }

    public Friend UnregisterFriend(bool _canFollow)
    {
        // Friends are taken from the end, last in first out. The list must not be empty, which
        // Door checks before it calls this.
        Friend unfollowedFriend = followingFriends[followingFriends.Count - 1];
        followingFriends[followingFriends.Count - 1].Unfollow(_canFollow);
        followingFriends.RemoveAt(followingFriends.Count - 1);
        return unfollowedFriend;
    }

    public void KillPlayer()
    {
        // Only the first call shakes the camera. The player then stays paused until Jump or Submit
        // schedules RespawnPlayer.
        if (!player.paused)
        {
            player.paused = true;
            cam.CameraShake();
        }
    }

    void RespawnPlayer() {
        player.transform.position = respawnPoint.transform.position;
        player.sr.enabled = true;
        player.paused = false;
        respawnCalled = false;
        am.Play("respawn");
    }

    public void ItemPickUp(){
        currentItems++;
        am.Play("itemPickUp");
        // The checks run in this order. In a two-coin level the first coin unlocks half rather
        // than first, and with 5 coins integer division makes half equal 2.
        if(currentItems == maxItems)
        {
            print("All coins picked-up");
            achievementStates[8] = true;
            achievements[8].enabled = true;
        }else if (currentItems == maxItems/2)
        {
            print("Half of all coins picked-up");
            achievementStates[7] = true;
            achievements[7].enabled = true;
        }else if (currentItems == 1)
        {
            print("First coin picked-up");
            achievementStates[6] = true;
            achievements[6].enabled = true;
        }
    }
}
