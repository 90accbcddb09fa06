/*
 * Paces one wave's spawns: UpdateGetFrog accumulates frame time and, when the wait is met, counts
 * and returns a random frog type, else null; finished follows the count and Reset clears both
 * counters.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Wave", menuName = "Wave", order = 1)]
public class WaveData : ScriptableObject {
    [SerializeField]
    private float initialDelay = 3;
    [SerializeField]
    private int frogAmount = 10;
    [SerializeField]
    private List<Frog> frogTypes;
    [SerializeField]
    private float timeBetween = 1f;
    [SerializeField]
    private AnimationCurve timeReductionCurve;

    private float timeElapsed;
    private int frogsSpawned;
    
    private float frogsSpawnedRatio => frogsSpawned / (float) frogAmount;
    /// <summary>
    /// The first frog waits initialDelay; later waits shrink by the curve at the spawned ratio,
    /// e.g. timeBetween 1 with curve 0.25 waits 0.75 seconds.
    /// </summary>
    private bool frogReady => timeElapsed >= (frogsSpawned <= 0
        ? initialDelay
        : timeBetween - timeBetween * timeReductionCurve.Evaluate(frogsSpawnedRatio));
    
    public bool finished => frogsSpawned >= frogAmount;

    public Frog UpdateGetFrog(float deltaTime) {
        timeElapsed += deltaTime;
        if (frogReady) {
            timeElapsed = 0f;
            frogsSpawned += 1;
            return frogTypes[Random.Range(0, frogTypes.Count)];
        }

        return null;
    }

    public void Reset() {
        timeElapsed = 0;
        frogsSpawned = 0;
    }
}
