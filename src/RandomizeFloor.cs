/*
 * Tints a material with a colour picked uniformly from the list on Awake; the int Random.Range
 * excludes Count, so the index stays in range.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomizeFloor : MonoBehaviour
{
    [SerializeField] private Material material;
    [SerializeField] private List<Color> colors;

    private void Awake()
    {
        material.color = colors[Random.Range(0, colors.Count)];
    }
}
