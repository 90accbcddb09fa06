/*
 * Tracks live Frog instances through Frog's static spawn and despawn events. After each change it
 * broadcasts the fill ratio frogs.Count / maxFrogs on the static UpdateFrogAmount event. When
 * killOnMaxReached is set and the ratio reaches 1, it deals 99999 damage to the Player-tagged
 * object. Each despawn can also play a 2D callout. KillAllFrogs and DestroyAllFrogs act on the
 * tracked list.
 */
using System.Collections.Generic;
using Sonity;
using UnityEngine;

public class GameController : MonoBehaviour
{
    public delegate void RegFloat(float value);
    public static event RegFloat UpdateFrogAmount;

    [SerializeField] SoundEvent deathCalloutAudio;
    [SerializeField] int maxFrogs = 500;
    [SerializeField] bool killOnMaxReached = false;
    List<Frog> frogs = new List<Frog>();
    float currentFrogRatio
    {
        // The float cast keeps the division from being an integer one. For example, 250 frogs with
        // maxFrogs 500 give 0.5 rather than 0.
        get {return (float)frogs.Count / maxFrogs;}
    }
    void Start()
    {
        Frog.OnFrogSpawned += FrogSpawned;
        Frog.OnFrogDespawned += FrogDespawned;
    }

    void OnDisable()
    {
        Frog.OnFrogSpawned -= FrogSpawned;
        Frog.OnFrogDespawned -= FrogDespawned;
    }

    void FrogSpawned(Frog frog)
    {
        frogs.Add(frog);
        UpdateFrogAmount?.Invoke(currentFrogRatio);
        if (currentFrogRatio >= 1f && killOnMaxReached)
        {
            GameObject.FindWithTag("Player").GetComponent<Health>().InflictDamage(99999, Vector3.zero, Vector3.zero);
        }
    }
    void FrogDespawned(Frog frog)
    {
        frogs.Remove(frog);
        UpdateFrogAmount?.Invoke(currentFrogRatio);
        if (deathCalloutAudio) deathCalloutAudio.Play2D();
    }

    public void KillAllFrogs()
    {
        // Walks backwards so that, if a damaged frog despawns mid-loop and FrogDespawned removes
        // it from frogs, the indices still to visit stay valid.
        for (int i = frogs.Count - 1; i >= 0; i--)
        {
            if (frogs[i] == null) continue;
            frogs[i].GetComponent<Health>().InflictDamage(999, Vector3.up, Vector3.zero);
        }
    }

    public void DestroyAllFrogs()
    {
        for (int i = 0; i < frogs.Count; i++)
        {
            Destroy(frogs[i].gameObject);
        }
    }
}
