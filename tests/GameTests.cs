using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in's world is static: each test starts from a cleared world, one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this clears the static objects, timers, time,
    /// input and scene state before every one.
    /// </summary>
    public GameTests() => Engine.Clear();

    /// <summary>
    /// One frame is 0.02 s. Run rounds seconds / Step, so Run(0.12f) is six frames and Run(1) is
    /// fifty.
    /// </summary>
    static void Frame() => Engine.Run(Engine.Step);

    static void Walk(PlayerMovement player, float x)
    {
        // Moves the player straight there at y 0.5, then runs one frame so Simulate sees the new
        // overlaps and sends the trigger and collision messages.
        player.transform.position = new Vector3(x, 0.5f, 0);
        Frame();
    }

    /// <summary>
    /// First throws if no sound has that name, so a misspelt name fails the test rather than
    /// reading false.
    /// </summary>
    static bool Playing(GameManager gm, string name) => gm.am.sounds.First(s => s.name == name).source.isPlaying;

    static int[] Unlocked(GameManager gm) => Enumerable.Range(0, 10).Where(i => gm.achievementStates[i]).ToArray();

    /// <summary>
    /// A point counts as lit while its SpriteRenderer is enabled.
    /// </summary>
    static int Lit(Door door) => door.sacrificePoints.Count(p => p.GetComponent<SpriteRenderer>().enabled);

    /// <summary>
    /// Counts only objects active in the hierarchy, since FindObjectsOfType skips the others.
    /// </summary>
    static int Count(string name) => Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.gameObject.name == name);

    /// <summary>
    /// The added RectTransform takes the place of the Transform and gives the panel a rect 100
    /// high. The panel starts inactive, so the engine doesn't start its DialogBox until a test or a
    /// script activates it.
    /// </summary>
    static DialogBox Panel(float width, params GameObject[] shown)
    {
        GameObject g = Scenes.Make("Panel");
        g.AddComponent<RectTransform>().sizeDelta = new Vector2(width, 100);
        DialogBox box = g.AddComponent<DialogBox>();
        box.objectsToActivate = shown;
        g.SetActive(false);
        return box;
    }

    // The player walks onto a book once the AudioManager is found.
    static (GameManager, DialogBox, GameObject) TouchedBook(float panelWidth)
    {
        GameManager gm = Scenes.Manager();
        PlayerMovement player = Scenes.Player(-5, 0.5f);
        DialogBox box = Panel(panelWidth);
        GameObject book = Scenes.Make("Book", 0, 0.5f);
        // A trigger collider, so touching it sends OnTriggerEnter2D rather than
        // OnCollisionEnter2D.
        book.AddComponent<CircleCollider2D>().isTrigger = true;
        book.AddComponent<SpriteRenderer>();
        book.AddComponent<Book>().bookPanel = box.gameObject;
        Engine.Run(0.12f);
        Walk(player, 0);
        return (gm, box, book);
    }

    // The player walks onto n friends at x 3 once the AudioManager is found.
    static (GameManager, PlayerMovement, Friend[]) Gathered(int n)
    {
        GameManager gm = Scenes.Manager();
        PlayerMovement player = Scenes.Player(0, 0.5f);
        Scenes.Camera();
        GameObject bits = Scenes.Bits();
        // All n friends stand at x 3, so the one step to x 3 touches every one of them in the same
        // frame.
        Friend[] friends = Enumerable.Range(0, n).Select(i => Scenes.Friend(3, 0.5f, bits)).ToArray();
        Engine.Run(0.12f);
        Walk(player, 3);
        return (gm, player, friends);
    }

    [Fact]
    public void Book_TouchOpensItsPanel_SubmitClosesItOnceOpened()
    {
        var (gm, box, book) = TouchedBook(600);
        Assert.True(box.gameObject.activeSelf);
        Assert.False(book.GetComponent<SpriteRenderer>().enabled);
        // Ten frames is ample: the DialogBox test shows widths of 0, 150, 300, 450 and 600 on the
        // first five frames after activation.
        Engine.Run(0.2f);
        Assert.True(box.FinishedOpening());
        Input.Press("Submit");
        // The press is down in the frame after Press. The book closes its panel and is destroyed
        // at the end of that frame, so the GameObject's implicit bool reads false.
        Frame();
        Assert.False(box.gameObject.activeSelf);
        Assert.False((bool)book);
    }

    [Fact]
    public void CameraFollow_StandsAtThePlayerPlusOffset_AndShakes()
    {
        PlayerMovement player = Scenes.Player(0, 0);
        CameraFollow cam = Scenes.Camera();
        // The first frame runs CameraFollow's Start, and the player moves before the second.
        Frame();
        player.transform.position = new Vector3(4, 2, 7);
        Frame();
        Vector3 at = cam.transform.position;
        // The camera's z is offset.z alone, not 7 plus it, so only x and y follow the player.
        Assert.Equal((4 + cam.offset.x, 2 + cam.offset.y, cam.offset.z), (at.x, at.y, at.z));
        cam.CameraShake();
        // The stub Animator records triggers, so the shake shows as one "cameraShake" trigger.
        Assert.Equal(new[] { "cameraShake" }, cam.GetComponent<Animator>().triggers);
    }

    [Fact]
    public void Chunk_GoresOnAnEarlyImpact_GetsFlies_AndIsRemovedInTime()
    {
        GameManager gm = Scenes.Manager();
        Scenes.Ground();
        // Dropped from y 1, both land within the first second, early enough for gore.
        Chunk shortLived = Scenes.Chunk(0, 1), longLived = Scenes.Chunk(5, 1);
        // Lives 30 to 50 s, so its flies always come.
        longLived.averageLifetime = 40;
        Engine.Run(1);
        Assert.Contains(gm.am.sounds, s => s.name.StartsWith("Gore") && s.source.isPlaying);
        // Two spatters, one per chunk.
        Assert.Equal(2, Count("BloodSpatter"));
        float fliesAt = 0, removedAt = 0;
        // Frames 51 to 1550 follow the fifty of Run(1), so frame * Step is the time since the
        // start, up to 31 s. Each of the two times keeps the first frame its condition held, and
        // stays 0 if it never did.
        for (int frame = 51; frame <= 1550; frame++)
        {
            Frame();
            fliesAt = fliesAt == 0 && longLived.transform.Find("Flies") != null ? frame * Engine.Step : fliesAt;
            removedAt = removedAt == 0 && !shortLived ? frame * Engine.Step : removedAt;
        }
        Assert.InRange(fliesAt, 10, 14.05f);
        Assert.InRange(removedAt, 10, 30.05f);
        // After settling, the chunk no longer falls or collides: it is a kinematic trigger.
        Assert.True(longLived.GetComponent<CircleCollider2D>().isTrigger);
        Assert.Equal(RigidbodyType2D.Kinematic, longLived.GetComponent<Rigidbody2D>().bodyType);
    }

    [Fact]
    public void Chunk_ImpactAfterNoiseTimeIsSilent()
    {
        GameManager gm = Scenes.Manager();
        Scenes.Ground();
        // Falls for about 3.5 s.
        Chunk chunk = Scenes.Chunk(0, 60);
        Engine.Run(5);
        // It has landed on the ground, but too late for gore sounds or spatter.
        Assert.True(chunk.transform.position.y < 1);
        Assert.DoesNotContain(gm.am.sounds, s => s.name.StartsWith("Gore") && s.source.isPlaying);
        Assert.Equal(0, Count("BloodSpatter"));
    }

    [Fact]
    public void DialogBox_SlidesOpenStepByStep_ShowsItsObjects_AndCloses()
    {
        GameManager gm = Scenes.Manager();
        GameObject text = Scenes.Make("Text");
        DialogBox box = Panel(600, text);
        RectTransform rt = box.GetComponent<RectTransform>();
        // Six frames first, so the GameManager holds its AudioManager when the box opens.
        Engine.Run(0.12f);
        box.gameObject.SetActive(true);
        Frame();
        // The first frame after activation starts the box at width 0 and plays Slide.
        Assert.Equal(0, rt.rect.width);
        Assert.False(text.activeSelf);
        Assert.True(Playing(gm, "Slide"));
        // Stopped here so the later check shows Slide isn't started again while the box grows.
        gm.am.Stop("Slide");
        Frame();
        Assert.Equal(150, rt.rect.width);
        Engine.Run(0.2f);
        // Ten more frames give 300, 450 and 600, after which the width stays at 600.
        Assert.Equal(600, rt.rect.width);
        Assert.True(text.activeSelf && box.FinishedOpening());
        Assert.False(Playing(gm, "Slide"));
        // Close acts at once, without waiting for a frame.
        box.Close();
        Assert.Equal(0, rt.rect.width);
        Assert.False(box.FinishedOpening() || text.activeSelf || box.gameObject.activeSelf);
    }

    [Fact]
    public void DialogBox_ClampsTheLastStep_AndItsBookIgnoresSubmitWhileOpening()
    {
        var (gm, box, book) = TouchedBook(500);
        // Two frames after the touch the box is still growing, so the press is ignored and the
        // book stays.
        Engine.Run(0.04f);
        Input.Press("Submit");
        Frame();
        Assert.True(box.gameObject.activeSelf && book);
        Engine.Run(0.2f);
        // Steps of 150 go 0, 150, 300, 450, then stop at 500 rather than 600.
        Assert.Equal(500, box.GetComponent<RectTransform>().rect.width);
    }

    [Fact]
    public void Door_LightsAPointPerFollower_AndOpensBySacrificingTheLatest()
    {
        var (gm, player, friends) = Gathered(4);
        // The door needs three followers, and explodeLeft false sends the chunks to the right.
        Door door = Scenes.Door(10, 0.5f, 3);
        door.explodeLeft = false;
        // Runs the door's Start before the player arrives.
        Frame();
        Walk(player, 10);
        // Four followers light only the three points.
        Assert.Equal(3, Lit(door));
        Assert.True(Playing(gm, "DoorEnter"));
        Walk(player, 3);
        // Walking away to x 3 puts every point out again.
        Assert.Equal(0, Lit(door));
        Walk(player, 10);
        // OpenDoor takes the three latest followers at once, leaving only the first.
        door.OpenDoor();
        Assert.Equal(new[] { friends[0] }, gm.followingFriends);
        Engine.Run(1);
        // A sacrificed friend can't be picked up.
        Walk(player, friends[3].transform.position.x);
        Assert.Equal(new[] { friends[0] }, gm.followingFriends);
        // About sacrificeDuration - 0.08 s has passed since OpenDoor (1 s, one walking frame and
        // this run). By then each friend stands on its point, the latest (friends[3]) on point 0,
        // friends[2] on point 1 and friends[1] on point 2, all with flipped sprites.
        Engine.Run(door.sacrificeDuration - 1.1f);
        for (int i = 0; i < 3; i++)
        {
            Vector2 at = friends[3 - i].rb.position, point = door.sacrificePoints[i].transform.position;
            Assert.InRange(System.Math.Abs(at.x - point.x) + System.Math.Abs(at.y - point.y), 0, 0.1f);
            Assert.True(friends[3 - i].GetComponent<SpriteRenderer>().flipX);
        }
        while (door.doorPivot.activeSelf)
        {
            Frame();
        }
        Assert.False(door.doorPivot.activeSelf);
        // One smoke per sacrificed friend, and three chunks each, nine in all, flying right.
        Assert.Equal(3, Count("Smoke"));
        Assert.All(friends.Skip(1), f => Assert.False((bool)f));
        Assert.Equal(9, Object.FindObjectsOfType<Chunk>().Count(c => c.GetComponent<Rigidbody2D>().velocity.x > 0));
        Assert.True(Playing(gm, "Gore1") && Playing(gm, "SacrificeExplode"));
        Assert.True(gm.achievementStates[0] && gm.achievements[0].enabled);
    }

    [Fact]
    public void Door_StaysShutWithTooFewFollowers_AndLeavingWithNoneChangesNothing()
    {
        // Two followers light two of the three points.
        var (gm, player, friends) = Gathered(2);
        Door door = Scenes.Door(10, 0.5f, 3);
        Frame();
        Walk(player, 10);
        Assert.Equal(2, Lit(door));
        door.OpenDoor();
        // The whole sacrifice time and ten frames more pass without the door opening or a friend
        // being taken.
        Engine.Run(door.sacrificeDuration + 0.2f);
        Assert.True(door.doorPivot.activeSelf);
        Assert.Equal(friends, gm.followingFriends);
        // Both followers are dropped. Leaving with no one following then keeps the two points lit
        // rather than putting them out.
        gm.UnregisterFriend(true);
        gm.UnregisterFriend(true);
        Walk(player, 20);
        Assert.Equal(2, Lit(door));
    }

    [Fact]
    public void EndLevelStats_FillsTheTotalsFromTheGameManager()
    {
        var (gm, player, friends) = Gathered(3);
        // Overrides the counts to get a known score: 3 saved at 1 each, 4 found at 50 each (200),
        // 5 coins at 100 each (500) and 2 achievements at 100 each (200), totalling 903.
        gm.collectedFriends = 4;
        gm.currentItems = 5;
        gm.achievementStates[1] = gm.achievementStates[2] = true;
        EndLevelStats stats = Scenes.EndPanel();
        stats.gameObject.SetActive(true);
        // Activated, then one frame fills the texts.
        Frame();
        // The totals 3 and 0 come from the scene: three friends and no Coin-tagged objects.
        Assert.Equal(new[] { "Total Score: \t\t<color=#ff9e31>903", "Friends Saved: \t3\t<color=#38c0fc>+3", "Friends Found: \t4/3\t<color=#38c0fc>+200", "Coins Found: \t5/0\t<color=#38c0fc>+500", "Achievements:  \t2/10\t<color=#38c0fc>+200" },
            new[] { stats.score, stats.friendsSurvived, stats.friendsFound, stats.coins, stats.achievements }.Select(t => t.text));
    }

    [Fact]
    public void Enemy_TurnsRoundAtAWallAndAtALedge()
    {
        Scenes.Ground(0, 10);
        GameObject wall = Scenes.Make("Wall", 3, 0.5f);
        wall.layer = Scenes.GroundLayer;
        wall.AddComponent<CircleCollider2D>();
        GameObject body = Scenes.Make("Enemy", 0, 0.5f);
        Scenes.Make("wallDetection", 0.6f, 0.5f).transform.SetParent(body.transform);
        Scenes.Make("groundDetection", 0.6f, -0.1f).transform.SetParent(body.transform);
        // OverlapCircle matches a collider only when its layer's bit is in the mask, so the probes
        // see the ground and the wall.
        body.AddComponent<Enemy>().whatIsGround = 1 << Scenes.GroundLayer;
        float min = 0, max = 0;
        // 100 frames, two seconds, while the lowest and highest x are kept.
        for (int frame = 0; frame < 100; frame++)
        {
            Frame();
            min = System.Math.Min(min, body.transform.position.x);
            max = System.Math.Max(max, body.transform.position.x);
        }
        // The wall probe meets the wall past x 1.65; the ground probe leaves the hill below x -2.05.
        Assert.InRange(max, 1.65f, 1.8f);
        Assert.InRange(min, -2.2f, -2.05f);
    }

    [Fact]
    public void Friend_FollowsOnTouch_TrailsThePlayersPath_AndStopsWhileThePlayerIsPaused()
    {
        var (gm, player, friends) = Gathered(2);
        Assert.Equal(friends, gm.followingFriends);
        Assert.Equal(2, gm.collectedFriends);
        Assert.True(Playing(gm, "FriendPickup"));
        // About thirty steps of 0.1 leftward, one frame each, and each adds to the path.
        for (float x = 3; x > 0; x -= 0.1f)
        {
            Walk(player, x);
        }
        var path = gm.playerPosHistory;
        // Each follower trails seven path entries behind the one before: the first sits on the
        // entry seven back, the second fourteen back.
        Assert.Equal(path[path.Count - 7], friends[0].rb.position);
        Assert.Equal(path[path.Count - 14], friends[1].rb.position);
        // Walking left flips the friend's sprite.
        Assert.True(friends[0].GetComponent<SpriteRenderer>().flipX);
        // While the player is paused, the friend holds its place although the player moves 3 left
        // and 25 frames pass.
        gm.KillPlayer();
        Vector2 held = friends[1].rb.position;
        player.transform.position += new Vector3(-3, 0, 0);
        Engine.Run(0.5f);
        Assert.Equal(held, friends[1].rb.position);
    }

    [Fact]
    public void Friend_ThrownTheWayThePlayerFaces_SettlesAndIsPickedUpAgainUncounted()
    {
        var (gm, player, friends) = Gathered(1);
        Scenes.Ground();
        // UnregisterFriend(false) hands back the follower, here the only one, for throwing.
        Friend friend = gm.UnregisterFriend(false);
        // A scale of -1 in x turns the player left, so a throw of (3, 2) flies left.
        player.transform.localScale = new Vector3(-1, 1, 1);
        friend.Throw(new Vector2(3, 2));
        Engine.Run(0.1f);
        Assert.True(friend.rb.velocity.x < 0);
        // The sorting order is 21 while the friend is in the air and 19 once it has landed.
        Assert.Equal(21, friend.GetComponent<SpriteRenderer>().sortingOrder);
        Engine.Run(2);
        Assert.True(friend.transform.position.x < 0);
        Assert.Equal(19, friend.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(RigidbodyType2D.Kinematic, friend.rb.bodyType);
        Assert.True(friend.GetComponent<CircleCollider2D>().isTrigger);
        // Walking onto the settled friend makes it follow again but doesn't raise
        // collectedFriends.
        Walk(player, friend.transform.position.x);
        Assert.Equal(friends, gm.followingFriends);
        Assert.Equal(1, gm.collectedFriends);
    }

    [Fact]
    public void Friend_ExplodesLeftRightOrAllRound()
    {
        GameManager gm = Scenes.Manager();
        GameObject bits = Scenes.Bits();
        // The friends stand far enough apart (x -5, 5 and 0, at y 5) that their chunks can be told
        // apart by x.
        Friend left = Scenes.Friend(-5, 5, bits), right = Scenes.Friend(5, 5, bits), round = Scenes.Friend(0, 5, bits);
        Engine.Run(0.12f);
        left.Explode(true);
        right.Explode(false);
        round.Explode();
        Rigidbody2D[] chunks = Object.FindObjectsOfType<Chunk>().Select(c => c.GetComponent<Rigidbody2D>()).ToArray();
        Assert.Equal(9, chunks.Length);
        // Three chunks per friend, nine in all: the left one's go left, the right one's go right,
        // and the remaining three are the round one's.
        Assert.Equal(3, chunks.Count(c => c.position.x < -4 && c.velocity.x < 0));
        Assert.Equal(3, chunks.Count(c => c.position.x > 4 && c.velocity.x > 0));
        Assert.True(Playing(gm, "FriendDeath1"));
        Frame();
        // Exploded friends are destroyed at the end of the next frame.
        Assert.False(left || right || round);
    }

    [Fact]
    public void GameManager_FindsTheScene_AndFadesInItsMusicAfterATenth()
    {
        SceneManager.Register("MainMenu", Scenes.MainMenu);
        SceneManager.Register("Scene 1", () =>
        {
            Scenes.Manager();
            Scenes.Player(0, 0.5f);
            Scenes.Camera();
            Scenes.Friend(5, 0.5f, null);
            // The chained assignment gives two objects tagged Coin, which the GameManager counts
            // as maxItems 2.
            Scenes.Make("Coin").tag = Scenes.Make("Coin").tag = "Coin";
        });
        SceneManager.LoadScene("MainMenu");
        // Three frames in, the GameManager has no AudioManager yet; three more and the menu music
        // plays.
        Engine.Run(0.06f);
        GameManager gm = Object.FindObjectOfType<GameManager>();
        Assert.Null(gm.am);
        Engine.Run(0.06f);
        Assert.True(Playing(gm, "MainMenuBGM"));
        SceneManager.LoadScene("Scene 1");
        // The load happens at the start of this frame and destroys the menu's objects, so the
        // GameManager is looked up again.
        Frame();
        gm = Object.FindObjectOfType<GameManager>();
        // Menu music is started by hand on the new scene's AudioManager, to show that the scene
        // stops it.
        Object.FindObjectOfType<AudioManager>().Play("MainMenuBGM");
        Engine.Run(0.12f);
        Assert.True(Playing(gm, "Level1BGM") && !Playing(gm, "MainMenuBGM"));
        Assert.Equal((2, 1), (gm.maxItems, gm.totalFriends));
        Assert.True(gm.player && gm.cam);
        // With the world cleared the active scene name is empty, and a GameManager made then still
        // fades in Level1BGM.
        Engine.Clear();
        gm = Scenes.Manager();
        Engine.Run(0.12f);
        Assert.True(Playing(gm, "Level1BGM"));
    }

    [Fact]
    public void GameManager_KeepsTimeAndPath_HoldsTimeWhilePaused_AndQuitsOnEscape()
    {
        GameManager gm = Scenes.Manager();
        Scenes.Player(2, 1);
        // Limits the path to at most ten positions.
        gm.playerHistoryLength = 10;
        Engine.Run(1);
        // Fifty frames add up to 1 s of game time, while the path keeps only the last ten
        // positions.
        Assert.Equal(1, gm.time, 3);
        Assert.Equal(Engine.Step, gm.deltaTime);
        Assert.Equal(10, gm.playerPosHistory.Count);
        Assert.All(gm.playerPosHistory, p => Assert.Equal(0.6, p.y, 4));
        // While paused, the game time stays at 1 and deltaTime reads 0 for fifty frames.
        gm.PauseGame(true);
        Engine.Run(1);
        Assert.Equal(1, gm.time, 3);
        Assert.Equal(0, gm.deltaTime);
        Assert.False(Application.quitRequested);
        // The press is down in the next frame, which asks the application to quit.
        Input.Press("Escape");
        Frame();
        Assert.True(Application.quitRequested);
    }

    // Also PlayerMovement's job: it holds paused and the sprite that the respawn shows again.
    [Fact]
    public void GameManager_KillsThePlayerOnce_AndRespawnsItOnceOnAPress()
    {
        GameManager gm = Scenes.Manager();
        PlayerMovement player = Scenes.Player(5, 0.5f);
        CameraFollow cam = Scenes.Camera();
        Engine.Run(0.12f);
        gm.KillPlayer();
        // The second call changes nothing: there is still only one shake trigger.
        gm.KillPlayer();
        Assert.True(player.paused);
        Assert.Single(cam.GetComponent<Animator>().triggers);
        // Hidden by hand so the respawn can be seen showing it again.
        player.sr.enabled = false;
        Input.Press("Jump");
        Engine.Run(0.1f);
        Input.Press("Submit");
        // By 0.54 s (27 frames) after the first press, the player is back at (0, 1), unpaused and
        // visible, with the respawn sound playing.
        Engine.Run(0.44f);
        Assert.True(!player.paused && player.sr.enabled && Playing(gm, "respawn"));
        Assert.Equal((0f, 1f), (player.transform.position.x, player.transform.position.y));
        // The later press starts no second respawn: 0.3 s on, the player stays at x 5.
        Walk(player, 5);
        Engine.Run(0.3f);
        Assert.Equal(5, player.transform.position.x);
    }

    [Fact]
    public void GameManager_CoinsAndThrowsUnlockAchievements()
    {
        GameManager gm = Scenes.Manager();
        for (int i = 0; i < 4; i++)
        {
            Scenes.Make("Coin").tag = "Coin";
        }
        Engine.Run(0.12f);
        // Four coins make maxItems 4: one coin unlocks 6, two add 7 and four add 8.
        gm.ItemPickUp();
        Assert.Equal(1, gm.currentItems);
        Assert.True(Playing(gm, "itemPickUp"));
        Assert.Equal(new[] { 6 }, Unlocked(gm));
        gm.ItemPickUp();
        Assert.Equal(new[] { 6, 7 }, Unlocked(gm));
        gm.ItemPickUp();
        gm.ItemPickUp();
        Assert.Equal(new[] { 6, 7, 8 }, Unlocked(gm));
        // Achievement 9 is checked each frame and needs more than 20 throws.
        gm.friendsThrownCounter = 20;
        Frame();
        Assert.False(gm.achievementStates[9]);
        gm.friendsThrownCounter = 21;
        Frame();
        Assert.True(gm.achievementStates[9] && gm.achievements[9].enabled);
    }

    [Fact]
    public void GameManager_CoinAchievementsFollowMaxItems()
    {
        GameManager gm = Scenes.Manager();
        Engine.Run(0.12f);
        // With maxItems 2 one coin unlocks 7 but not 6, and with maxItems 1 it unlocks only 8. The
        // unlocks therefore follow the share of maxItems collected rather than the bare count.
        gm.maxItems = 2;
        gm.ItemPickUp();
        Assert.Equal(new[] { 7 }, Unlocked(gm));
        // Reset by hand so the second pickup starts with nothing unlocked.
        gm.achievementStates = new bool[10];
        gm.currentItems = 0;
        gm.maxItems = 1;
        gm.ItemPickUp();
        Assert.Equal(new[] { 8 }, Unlocked(gm));
    }

    [Fact]
    public void MainMenuDirector_LoadsScene1ThreeQuartersOfASecondAfterStart()
    {
        // An empty layout, so the load only clears the world and sets the name.
        SceneManager.Register("Scene 1", () => { });
        MainMenuDirector director = Scenes.Make("Director").AddComponent<MainMenuDirector>();
        Engine.Run(0.1f);
        director.StartCinematic();
        // 0.7 s after StartCinematic the scene is still unnamed; 0.8 s after, it is Scene 1.
        Engine.Run(0.7f);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Engine.Run(0.1f);
        Assert.Equal("Scene 1", SceneManager.GetActiveScene().name);
    }

    static AudioManager Audio(params Sound[] sounds)
    {
        AudioManager am = Scenes.Make("AudioManager").AddComponent<AudioManager>();
        am.sounds = sounds;
        // One frame runs the AudioManager's Start, giving each sound its own AudioSource.
        Frame();
        return am;
    }

    [Fact]
    public void AudioManager_PlaysStopsAndFadesInByName()
    {
        AudioManager am = Audio(new Sound { name = "Slide", volume = 0.5f }, new Sound { name = "Level1BGM", volume = 0.8f, loop = true });
        AudioSource slide = am.sounds[0].source, music = am.sounds[1].source;
        am.Play("Slide");
        Assert.True(slide.isPlaying && slide.volume == 0.5f);
        am.Stop("Slide");
        Assert.False(slide.isPlaying);
        // FadeinBGM starts at volume 0 and each frame adds 0.8 * 0.02 / 2 = 0.008. After 50 frames
        // the volume is 0.4, and it reaches 0.8 after 100 frames, where the Math.Min cap holds it
        // exactly.
        am.FadeinBGM("Level1BGM");
        Assert.Equal(0, music.volume);
        Engine.Run(1);
        Assert.InRange(music.volume, 0.35f, 0.45f);
        Engine.Run(1.5f);
        Assert.True(music.volume == 0.8f && music.isPlaying && music.loop);
    }

    [Fact]
    public void AudioManager_UnknownNamePlaysNothing()
    {
        AudioManager am = Audio(new Sound { name = "Slide" });
        // Each call prints a not-found line and touches no source.
        am.Play("Missing");
        am.FadeinBGM("Missing");
        am.Stop("Missing");
        Assert.False(am.sounds[0].source.isPlaying);
    }
}
