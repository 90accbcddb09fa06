/*
 * Gives this object's shared material a random RGB color, which changes every renderer that uses
 * that material.
 */
using UnityEngine;

public class InteractionTester : MonoBehaviour
{
    public void ChangeColor()
	{
        GetComponent<MeshRenderer>().sharedMaterial.color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
	}
}
