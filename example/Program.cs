/*
 * Runs the game as a console walkthrough. It registers the menu and Scene 1 layouts with
 * SceneManager, loads the menu, and then drives Engine frame by frame. The player's input is stood
 * in for by moving the player and calling the scripts' public methods, and what they did is
 * printed after each step. The Scene 1 layout fills the locals gm, player, door and panel when
 * that scene loads, so they stay null until the wait for Scene 1 ends.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: does the engine's part, laying out the scenes and running the frames, and prints what
// the scripts did.
GameManager gm = null;
PlayerMovement player = null;
Door door = null;
EndLevelStats panel = null;

// Register only stores the layout. It runs when a LoadScene of that name is taken up at the start
// of a later frame.
SceneManager.Register("MainMenu", Scenes.MainMenu);
SceneManager.Register("Scene 1", () =>
{
    gm = Scenes.Manager();
    player = Scenes.Player(0, 0.5f);
    Scenes.Camera();
    GameObject bits = Scenes.Bits();
    for (int i = 1; i <= 3; i++)
    {
        Scenes.Friend(3 * i, 0.5f, bits);
    }
    door = Scenes.Door(14, 0.5f, 3);
    Scenes.Make("Coin", 20, 0.5f).tag = "Coin";
    Scenes.Ground();
    panel = Scenes.EndPanel();
});

void Say(string line) => System.Console.WriteLine(line);

string Unlocked() => string.Join(", ", Enumerable.Range(0, 10).Where(i => gm.achievementStates[i]));

void SayScene()
{
    AudioManager am = UnityEngine.Object.FindObjectOfType<AudioManager>();
    string music = string.Join(", ", am.sounds.Where(s => s.loop && s.source.isPlaying).Select(s => s.name));
    Say($"Scene \"{SceneManager.GetActiveScene().name}\", music playing: {music}");
}

SceneManager.LoadScene("MainMenu");
Engine.Run(0.5f);
SayScene();

// The menu's start button.
UnityEngine.Object.FindObjectOfType<MainMenuDirector>().StartCinematic();
// StartCinematic only leads to a later load, so frames run until the pending Scene 1 is loaded at
// the start of one.
while (SceneManager.GetActiveScene().name != "Scene 1")
{
    Engine.Run(Engine.Step);
}
Engine.Run(0.5f);
SayScene();

// The player walks right through the three friends into the door.
while (player.transform.position.x < door.transform.position.x)
{
    // The player moves 0.1 per frame. Each step's overlaps are found in that frame's Simulate,
    // which is how the friends and the door get touched.
    player.transform.position += new Vector3(0.1f, 0, 0);
    Engine.Run(Engine.Step);
}
Say($"Friends following: {gm.followingFriends.Count}");
Say($"Sacrifice points lit: {door.sacrificePoints.Count(p => p.GetComponent<SpriteRenderer>().enabled)}");

door.OpenDoor();
while (door.doorPivot.activeSelf)
{
    Engine.Run(Engine.Step);
}
Say("Door open; achievements unlocked: " + Unlocked());

// The coin is picked up.
gm.ItemPickUp();
Say("Coin picked up; achievements unlocked: " + Unlocked());

// One frame is enough: the panel's behaviours were never started while it was inactive, so they
// start in this frame, before the texts are read.
panel.gameObject.SetActive(true);
Engine.Run(Engine.Step);
foreach (TMPro.TextMeshProUGUI text in new[] { panel.score, panel.friendsSurvived, panel.friendsFound, panel.coins, panel.achievements })
{
    Say(text.text);
}
