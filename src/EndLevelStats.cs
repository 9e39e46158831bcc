/*
 * Fills the end-of-level text fields once, on Start, from GameManager counters. The score gives
 * one point per friend still following, 100 per coin, 50 per friend found and 100 per unlocked
 * achievement.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class EndLevelStats : MonoBehaviour
{
    private GameManager gm;
    public TextMeshProUGUI score, friendsSurvived, friendsFound, coins, achievements;

    // Start is called before the first frame update
    void Start()
    {
        gm = FindObjectOfType<GameManager>();
        int achievementCounter = 0;
        foreach (bool state in gm.achievementStates)
        {
            if (state)
            {
                achievementCounter++;
            }
        }

        // Example: 3 friends saved, 5 coins, 4 friends found and 2 achievements give 3 + 500 + 200
        // + 200 = 903. The color tags are TextMeshPro rich text.
        score.text = "Total Score: \t\t<color=#ff9e31>" + ((gm.followingFriends.Count) + (gm.currentItems * 100) + (gm.collectedFriends * 50) + (achievementCounter * 100)).ToString();
        friendsSurvived.text = "Friends Saved: \t" + gm.followingFriends.Count.ToString() + "\t<color=#38c0fc>+" + gm.followingFriends.Count.ToString();
        friendsFound.text = "Friends Found: \t" + gm.collectedFriends.ToString() + "/" + gm.totalFriends.ToString() + "\t<color=#38c0fc>+" + (gm.collectedFriends * 50).ToString();
        coins.text = "Coins Found: \t" + gm.currentItems.ToString() + "/" + gm.maxItems.ToString() + "\t<color=#38c0fc>+" + (gm.currentItems * 100).ToString();
        // The fixed total of 10 matches the size of GameManager's achievementStates array.
        achievements.text = "Achievements:  \t" + achievementCounter.ToString() + "/10\t<color=#38c0fc>+" + (achievementCounter * 100).ToString();

    }

    // Update is called once per frame
    void Update()
    {
    }
}
