/*
 * Keeps a fire extinguisher available at spawnPos once FrogSpawner starts the game, spawning the
 * first one at once. While spawnPos has a child the indicator shows. Once it has none, the
 * indicator hides and a random wait between the min and max times counts up before the next spawn.
 * Each spawn plays a sound and raises a static event carrying this spawner.
 */
using Sonity;
using UnityEngine;

public class FireExtinguisherSpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject objectToSpawn;
    [SerializeField]
    private MeshCollider objCol;
    [SerializeField] private Transform spawnPos;
    [SerializeField] private float maxTimeForRespawn = 7f;
    [SerializeField] private float minTimeForRespawn = 3f;
    float timeUntilRespawn = 3f;

    [SerializeField]
    private SoundEvent fireExtinguisherSpawnAudio;

    [SerializeField]
    private GameObject indicator;

    float timeSpentRespawning;

    bool started;

    public delegate void RegFireSpawner(FireExtinguisherSpawner spawner);

    public static event RegFireSpawner OnExtinguisherSpawned;

    private void Start()
    {
        indicator.SetActive(false);
        FrogSpawner.OnGameStarted += StartGame;
    }

    private void OnDisable()
    {
        FrogSpawner.OnGameStarted -= StartGame;
    }

    private void StartGame()
    {
        // Unsubscribing on the first start means a later game-start event does not reset the timer
        // or spawn again.
        FrogSpawner.OnGameStarted -= StartGame;
        started = true;
        ResetRespawnTimer();
        SpawnFireExtinguisher();
    }

    private void Update()
    {
        if (!started) return;

        indicator.SetActive(true);

        // Emptiness is judged by child count, so taking or reparenting the spawned object starts
        // the countdown.
        if(spawnPos.childCount <= 0)
        {
            indicator.SetActive(false);

            timeSpentRespawning += Time.deltaTime;
            if(timeSpentRespawning > timeUntilRespawn)
            {
                ResetRespawnTimer();
                SpawnFireExtinguisher();
            }
        }
    }

    private void SpawnFireExtinguisher()
    {
        Instantiate(objectToSpawn, spawnPos);
        fireExtinguisherSpawnAudio.Play2D();
        OnExtinguisherSpawned?.Invoke(this);
    }

    private void ResetRespawnTimer()
    {
        timeSpentRespawning = 0;

        // The float Random.Range includes both ends, so waits run from 3 to 7 s with the defaults.
        timeUntilRespawn = Random.Range(minTimeForRespawn, maxTimeForRespawn);
    }
}
