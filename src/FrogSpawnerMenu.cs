/*
 * Spawns menuFrog prefabs for a menu scene: one right away on Start, then one more after each
 * random wait between timeFrogSpawnMin and timeFrogSpawnMax seconds, forever, through a coroutine.
 * Each spawn takes its x and y from a random point on the line between two transforms, and its z
 * from a random fraction of a third transform's z.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FrogSpawnerMenu : MonoBehaviour
{
    [SerializeField] GameObject menuFrog;
    [SerializeField] Transform frogSpawnMin;
    [SerializeField] Transform frogSpawnMax;
    [SerializeField] Transform frogSpawnMaxZ;
    [SerializeField] float timeFrogSpawnMin;
    [SerializeField] float timeFrogSpawnMax;

    // Start is called before the first frame update
    void Start()
    {
        SpawnFrog();
        StartCoroutine(SpawnMenuFrogs());
    }

    IEnumerator SpawnMenuFrogs()
    {
        while(true)
        {
            float time = Random.Range(timeFrogSpawnMin, timeFrogSpawnMax);
            yield return new WaitForSeconds(time);
            SpawnFrog();
        }
    }

    void SpawnFrog()
    {
        Vector3 initLerpPos = Vector3.Lerp(frogSpawnMin.position, frogSpawnMax.position, Random.Range(0f, 1f));
        // Drops the z from the line so that depth comes only from the offset below.
        initLerpPos = new Vector3(initLerpPos.x, initLerpPos.y, 0);
        // Lerping from (0,0,maxZ) toward zero by t gives z = maxZ·(1−t). For example, maxZ 10 and
        // t 0.25 give z 7.5.
        Vector3 spawnOffset = Vector3.Lerp(new Vector3(0, 0, frogSpawnMaxZ.position.z), Vector3.zero, Random.Range(0f, 1f));
        Vector3 spawnPos = initLerpPos + spawnOffset;
        Instantiate(menuFrog, spawnPos, Quaternion.identity);
    }
}
