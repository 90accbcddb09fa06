/*
 * Sums short-lived shakes into a camera offset. Shake adds a ShakeData whose lifetime and
 * amplitude both equal the given strength, and Update ages every shake. A coroutine restarts
 * itself each round: it drops expired shakes, sums random offsets from the live ones, then eases
 * from the previous offset to the new one over shakeTime along the movement curve. DisplaceCamera
 * moves this transform by the scaled offset and moves the child the opposite way. With gunShake 0
 * the child holds still, and with 1 it keeps the full shake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One shake: its remaining time, the duration it began with and its amplitude.
/// </summary>
public class ShakeData
{
    public float duration;

    public void UpdateTime()
    {
        // Latched on the first tick, so the progress 1 - time/duration runs from 0 to 1. For
        // example, after 0.25 s of a 0.5 s shake it is 0.5.
        if (duration == 0)
        {
            duration = time;
        }
        time -= Time.deltaTime;
    }

    public float time = 1;
    public float amplitude = 1;

    public Vector3 GetOffset(AnimationCurve curve)
    {
        // Dividing by at least 0.001 s avoids a division by zero for a shake read before its first
        // tick.
        return GameMath.RandomDirection(new Vector3(1, 1, 0)) * amplitude * curve.Evaluate(1f - time / Mathf.Max(duration, 0.001f));
    }
}

public class CameraShake : MonoBehaviour
{
    [SerializeField]
    private float shakeTime = 0.1f;
    [SerializeField]
    private float shakeStrength = 0.1f;

    [SerializeField]
    [Range(0f, 1f)]
    private float gunShake;

    float shakeTimer;

    [SerializeField]
    private AnimationCurve movementCurve;
    [SerializeField]
    private AnimationCurve amplitudeCurve;

    [SerializeField]
    private Transform child;

    Vector3 childStartPos = Vector3.zero;
    Quaternion childStartRot = Quaternion.identity;

    private List<ShakeData> shakers = new List<ShakeData>();

    private void Start()
    {
        childStartPos = child.localPosition;
        childStartRot = child.localRotation;

        StartCoroutine(PerformShake());
    }

    private void Update()
    {
        shakeTimer = Mathf.Max(shakeTimer - Time.deltaTime, 0f);

        if (shakeTimer <= 0f)
        {
            shakeTimer = shakeTime;
        }

        foreach (ShakeData shaker in shakers)
        {
            shaker.UpdateTime();
        }
    }

    private IEnumerator PerformShake()
    {
        Vector2 offset = Vector2.zero;

        // The loop runs backward so that RemoveAt does not skip the entry after a removed one.
        for (int i = shakers.Count - 1; i >= 0; i--)
        {
            if (shakers[i].time <= 0f)
            {
                shakers.RemoveAt(i);
                continue;
            }

            offset += (Vector2)shakers[i].GetOffset(amplitudeCurve);
        }

        float elapsedTime = 0f;
        while (elapsedTime < 1f)
        {
            // Time is normalized by shakeTime; with 0.1 s this reaches 1 after about 0.1 s of
            // frames. It may overshoot, so the offset is set exactly afterward.
            elapsedTime += Time.deltaTime / shakeTime;
            DisplaceCamera(Vector2.Lerp(lastPos, offset, movementCurve.Evaluate(elapsedTime)));
            yield return new WaitForEndOfFrame();
        }

        DisplaceCamera(offset);

        lastPos = offset;
        // lastPos carries this round's end point into the next round's lerp, and the new coroutine
        // keeps shaking indefinitely.
        StartCoroutine(PerformShake());
        yield return null;
    }

    Vector2 lastPos = Vector2.zero;

    private void DisplaceCamera(Vector2 offset)
    {
        Vector2 off = offset * shakeStrength;
        transform.localPosition = off;
        child.localPosition = childStartPos - (Vector3)off * (1f - gunShake);
    }

    public void Shake(float strength)
    {
        ShakeData shake = new ShakeData();
        shake.amplitude = strength;
        // Strength doubles as lifetime, so Shake(0.5) lasts 0.5 s at amplitude 0.5.
        shake.time = strength;
        shakers.Add(shake);
    }
}
