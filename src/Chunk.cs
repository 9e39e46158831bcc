/*
 * Gives a gore chunk a random lifetime and plays gore sounds and blood spatter when it collides
 * early in its life. Later it spawns flies and stops colliding.
 */
using UnityEngine;

public class Chunk : MonoBehaviour
{
    GameManager gm;
    public float averageLifetime = 20f, averagePlusOrMinus = 10f, flySpawnTime = 15f, noiseTime = 3;
    float lifeTimer;
    public GameObject bloodSpatter;
    public GameObject flies;
    bool fliesSpawned;
    // Start is called before the first frame update
    void Start()
    {
        gm = FindObjectOfType<GameManager>();
        // With the defaults, the lifetime falls between 10 and 30 seconds. The integer Range below
        // gives -5 to -1, so flies appear at 10 to 14 seconds, and a shorter lifetime destroys the
        // chunk before they appear.
        averageLifetime += Random.Range(-averagePlusOrMinus, averagePlusOrMinus);
        flySpawnTime += Random.Range(-5, 0);
    }

    // Update is called once per frame
    void Update()
    {
        lifeTimer += Time.deltaTime;
        if (lifeTimer > averageLifetime)
        {
            Destroy(gameObject);
        }
        if(lifeTimer > flySpawnTime & !fliesSpawned)
        {
            Instantiate(flies, transform.position, Quaternion.identity, transform);
            fliesSpawned = true;
            // Making the collider a trigger and the body kinematic stops the chunk from taking
            // part in physical collisions once its flies have spawned.
            GetComponent<CircleCollider2D>().isTrigger = true;
            GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (lifeTimer < noiseTime){
            // The integer Range excludes 7, so the sound played is one of Gore1 to Gore6.
            gm.am.Play("Gore" + Random.Range(1, 7).ToString());
            Instantiate(bloodSpatter, transform.position, Quaternion.identity);
        }
    }
}
