/*
 * Runs the frog waves. The first time a Player-tagged collider enters its trigger, it resets to
 * wave 0 and raises the static game-start event. From then on Update starts one ProcessWave
 * coroutine whenever none is running. ProcessWave ticks the wave with each frame's time and spawns
 * any frog it returns. When the wave reports finished, it moves to the next index. After the last
 * wave the index stays there and started clears, so entering the trigger again restarts from wave
 * 0. SpawnOverTime spawns the default frog at fixed intervals, separate from the waves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FrogSpawner : MonoBehaviour
{

    [SerializeField]
    private List<Transform> spawnPoints;

    [SerializeField]
    private List<WaveData> waves;

    [SerializeField]
    private Frog frogDefault;

    private int currentWaveIndex;

    private WaveData currentWave
    {
        get { return waves[currentWaveIndex]; }
    }

    public delegate void Trigger();

    public static event Trigger OnGameStarted;

    private bool started;
    private bool processing;

    private void OnTriggerEnter(Collider other)
    {
        if (!started && other.CompareTag("Player"))
        {
            BeginGame();
        }
    }

    private void BeginGame()
    {
        started = true;
        processing = false;
        currentWaveIndex = 0;
        OnGameStarted?.Invoke();
    }

    private void Update()
    {
        if (!started) return;

        if (!processing)
        {
            // ProcessWave sets processing before its first yield, so the next frame cannot start a
            // second one.
            StartCoroutine(ProcessWave(currentWave));
        }
    }

    private IEnumerator ProcessWave(WaveData wave)
    {
        processing = true;
        wave.Reset();
        while (!wave.finished)
        {
            Frog frog = wave.UpdateGetFrog(Time.deltaTime);
            if (frog)
            {
                SpawnFrog(frog);
            }
            yield return new WaitForEndOfFrame();
        }

        ScrollCurrentWave();
        wave.Reset();
        processing = false;
        yield return null;
    }

    private void ScrollCurrentWave()
    {
        currentWaveIndex++;
        if(currentWaveIndex >= waves.Count)
        {
            // Clamping keeps currentWave valid after the final wave ends.
            currentWaveIndex = waves.Count - 1;
            started = false;
        }
    }

    private Frog SpawnFrog(Frog frog)
    {
        int index = Random.Range(0, spawnPoints.Count);
        // The first wave spawns only at point 0; later waves pick any point, since the integer
        // maximum is excluded. Each frog is parented to its spawn point.
        Frog inst = Instantiate(frog, currentWaveIndex <= 0 ? spawnPoints[0] : spawnPoints[index]).GetComponent<Frog>();
        inst.transform.Rotate(GameMath.RandomDirection(Vector3.one) * 180f);
        return inst;
    }

    public void SpawnOverTime(int amount, float timeBetween)
    {
        StartCoroutine(ProcessSpawnOverTime(amount, timeBetween));
    }

    private IEnumerator ProcessSpawnOverTime(int amount, float timeBetween)
    {
        for (int i = 0; i < amount; i++)
        {
            SpawnFrog(frogDefault);
            yield return new WaitForSeconds(timeBetween);
        }
        yield return null;
    }
}
