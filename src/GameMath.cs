/*
 * Random helpers: a signed value in [-1,1], an unsigned value in [0,1], and a unit direction whose
 * axes are scaled by plane.
 */
using UnityEngine;

public static class GameMath
{
    public static float RandomValue()
    {
        return Random.Range(-1f, 1f);
    }
    public static float RandomValueAbs()
    {
        return Random.Range(0f, 1f);
    }

    public static Vector3 RandomDirection(Vector3 plane)
    {
        // A zero component in plane keeps that axis flat. For example, (1,0,1) gives a direction
        // in the XZ plane.
        return new Vector3(plane.x * Random.Range(-1f, 1f), plane.y * Random.Range(-1f, 1f), plane.z * Random.Range(-1f, 1f)).normalized;
    }
}
