using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuDirector : MonoBehaviour
{
    bool started = false;
    float cinemaTimer;
    [SerializeField]
    List<GameObject> friends;
    [SerializeField]
    GameObject skomp;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (started)
        {
            // The timer only runs after StartCinematic. The scene loads once it passes 0.75
            // seconds.
            cinemaTimer += Time.deltaTime;
            CheckForEvents();
        }
    }

    public void StartCinematic(){
        started = true;
    }


    private void CheckForEvents(){
        if(cinemaTimer > 0.75f){
            SceneManager.LoadScene("Scene 1");
        }
    }
}
