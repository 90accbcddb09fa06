/*
 * Sends one fixed request, SpawnOverTime(10, 0.25f), to the FrogSpawner on the same object.
 */
using UnityEngine;

public class SpawnSomeFrogsForMePlease : MonoBehaviour
{
    private FrogSpawner fs;

    private void Start()
    {
        fs = GetComponent<FrogSpawner>();
    }

    public void SpawnThoseFroggies()
    {
        fs.SpawnOverTime(10, 0.25f);
    }
}
