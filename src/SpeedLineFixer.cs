/*
 * Shifts the object along local z by 0.5 minus FOV/200 at start; at FOV 90 that moves it 0.05
 * forward, and at 120 it moves 0.1 back.
 */
using UnityEngine;

public class SpeedLineFixer : MonoBehaviour
{
    private void Start()
    {
        transform.localPosition -= (Vector3.forward * PlayerPrefs.GetFloat("FOV", 90f) / 200f) - Vector3.forward * 0.5f;
    }
}
