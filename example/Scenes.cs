/*
 * Builds game objects in code for each scene. Each factory method calls Make for a named object at
 * a position, adds the components and child objects the game scripts read, fills their public
 * fields, and returns the main script. Template supplies inactive SpriteRenderer objects that
 * chunks and doors hold as their flies, blood and smoke. Bits nests three Chunks under one parent,
 * which Friend then stores. Manager also builds the AudioManager, whose Sound list comes from
 * SoundNames.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

// Makes the scenes' objects in code, as the editor's scene files would. Art is absent: sprites are
// blank SpriteRenderers and no clip is loaded.
public static class Scenes
{
    /// <summary>
    /// These are matched by exact name in AudioManager.Find. Only the two ending in "BGM",
    /// MainMenuBGM and Level1BGM, get loop set; the other 13 do not.
    /// </summary>
    public static readonly string[] SoundNames = { "Gore1", "Gore2", "Gore3", "Gore4", "Gore5", "Gore6", "Slide", "SacrificeExplode", "DoorEnter", "FriendPickup", "FriendDeath1", "respawn", "itemPickUp", "MainMenuBGM", "Level1BGM" };
    /// <summary>
    /// The layer that Ground puts its object on.
    /// </summary>
    public const int GroundLayer = 8;

    /// <summary>
    /// Every object starts with z set to 0.
    /// </summary>
    public static GameObject Make(string name, float x = 0, float y = 0)
    {
        GameObject g = new GameObject(name);
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    // Inactive, as a template for Instantiate.
    public static GameObject Template(string name)
    {
        GameObject g = Make(name);
        g.AddComponent<SpriteRenderer>();
        g.SetActive(false);
        return g;
    }

    // The GameManager with its respawn point and ten achievement Animators, and the AudioManager
    // with every sound the scripts name.
    public static GameManager Manager()
    {
        // The GameManager is returned; the AudioManager made below sits on its own object and is
        // not returned.
        GameManager gm = Make("GameManager").AddComponent<GameManager>();
        gm.respawnPoint = Make("RespawnPoint", 0, 1).transform;
        gm.achievements = new List<Animator>();
        for (int i = 0; i < 10; i++)
        {
            // These fill list indexes 0 to 9, each with its Animator disabled.
            Animator achievement = Make("Achievement" + i).AddComponent<Animator>();
            achievement.enabled = false;
            gm.achievements.Add(achievement);
        }
        AudioManager am = Make("AudioManager").AddComponent<AudioManager>();
        am.sounds = SoundNames.Select(n => new Sound { name = n, loop = n.EndsWith("BGM") }).ToArray();
        return gm;
    }

    public static PlayerMovement Player(float x, float y)
    {
        GameObject g = Make("Player", x, y);
        g.tag = "Player";
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<CircleCollider2D>();
        // A Kinematic body, with a collider that is not a trigger, unlike Friend's and Door's.
        g.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        return g.AddComponent<PlayerMovement>();
    }

    public static CameraFollow Camera()
    {
        GameObject g = Make("Camera");
        g.AddComponent<Animator>();
        return g.AddComponent<CameraFollow>();
    }

    public static Friend Friend(float x, float y, GameObject bits)
    {
        GameObject g = Make("Friend", x, y);
        g.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<CircleCollider2D>().isTrigger = true;
        // Inside Scenes the static method Friend hides the type of that name, so global:: is
        // needed to reach the type; Chunk and Door do the same.
        global::Friend friend = g.AddComponent<global::Friend>();
        friend.bits = bits;
        return friend;
    }

    public static Chunk Chunk(float x, float y, Transform parent = null)
    {
        GameObject g = Make("Chunk", x, y);
        // Make has already set the world position, and a null parent leaves the chunk at the root.
        g.transform.SetParent(parent);
        g.AddComponent<Rigidbody2D>();
        g.AddComponent<CircleCollider2D>().radius = 0.15f;
        global::Chunk chunk = g.AddComponent<global::Chunk>();
        chunk.flies = Template("Flies");
        chunk.bloodSpatter = Template("BloodSpatter");
        return chunk;
    }

    // The friends' bits: three chunks side by side, inactive.
    public static GameObject Bits()
    {
        GameObject bits = Make("FriendBits");
        // With i from -1 to 1, the chunks land at x -0.3, 0 and 0.3, all at y 0.
        for (int i = -1; i <= 1; i++)
        {
            Chunk(i * 0.3f, 0, bits.transform);
        }
        // The parent is switched off only after all three chunks are under it.
        bits.SetActive(false);
        return bits;
    }

    // A door with its pivot, a trigger collider and one sacrifice point per friend it needs, their
    // SpriteRenderers off.
    public static Door Door(float x, float y, int requiredFriends)
    {
        GameObject g = Make("Door", x, y);
        g.AddComponent<CircleCollider2D>().isTrigger = true;
        global::Door door = g.AddComponent<global::Door>();
        door.requiredFriends = requiredFriends;
        door.doorPivot = Make("DoorPivot", x, y + 1);
        door.smokeEmitter = Template("Smoke");
        door.sacrificePoints = new List<GameObject>();
        for (int i = 0; i < requiredFriends; i++)
        {
            // Points are spaced 2 apart from x - 2, one unit above the pivot. For example, a door
            // at (0, 0) needing 3 friends gets points at x -2, 0 and 2, all at y 2.
            GameObject point = Make("SacrificePoint", x - 2 + 2 * i, y + 2);
            point.AddComponent<SpriteRenderer>().enabled = false;
            door.sacrificePoints.Add(point);
        }
        return door;
    }

    // A wide solid circle whose top is the floor at y 0.
    public static GameObject Ground(float x = 0, float radius = 1000)
    {
        // The centre sits one radius below zero. With the default radius of 1000, the centre is at
        // y -1000 and the top edge is at 0.
        GameObject g = Make("Ground", x, -radius);
        g.layer = GroundLayer;
        g.AddComponent<CircleCollider2D>().radius = radius;
        return g;
    }

    // The end-of-level panel with its five texts, inactive.
    public static EndLevelStats EndPanel()
    {
        GameObject g = Make("EndLevelPanel");
        EndLevelStats stats = g.AddComponent<EndLevelStats>();
        // All five text components are added to the panel's own object.
        stats.score = g.AddComponent<TextMeshProUGUI>();
        stats.friendsSurvived = g.AddComponent<TextMeshProUGUI>();
        stats.friendsFound = g.AddComponent<TextMeshProUGUI>();
        stats.coins = g.AddComponent<TextMeshProUGUI>();
        stats.achievements = g.AddComponent<TextMeshProUGUI>();
        g.SetActive(false);
        return stats;
    }

    /// <summary>
    /// As a parameterless void method, it fits the Action that SceneManager.Register takes.
    /// </summary>
    public static void MainMenu()
    {
        Manager();
        Make("MainMenuDirector").AddComponent<MainMenuDirector>();
    }
}
