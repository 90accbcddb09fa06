/*
 * Puts a random texture on one material slot of a MeshRenderer, and optionally on its emission map
 * too. If no textures are assigned, Start loads every Texture under the Resources path setPath. It
 * keeps one named Mall aside as a fallback, used only when nothing else is found.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialSwitch : MonoBehaviour
{
	[SerializeField] string setPath = "Images";
	[SerializeField] bool randomizeOnStart = true;
	[SerializeField] bool emit = false;
	[SerializeField] int materialIndex = 1;
	[SerializeField] MeshRenderer meshRenderer = null;
	[SerializeField] List<Texture> textures = new List<Texture>();
	int currentIndex = 0;

	void Start()
	{
		if (!meshRenderer) meshRenderer = GetComponentInChildren<MeshRenderer>();

        if (textures.Count <= 0)
        {
			Texture defaultTexture = null;
			Object[] foundObjects = Resources.LoadAll(setPath, typeof(Texture));
			foreach (Texture tex in foundObjects)
            {
				if (tex.name == "Mall")
                {
					defaultTexture = tex;
					continue;
                }
				textures.Add(tex);
            }
			// If no Mall texture was found either, this adds whatever defaultTexture holds, which
			// may be null.
			if (textures.Count <= 0) textures.Add(defaultTexture);
		}

		if (randomizeOnStart) Switch();
	}

	public void Switch()
	{
		if (!meshRenderer || textures.Count <= 0) return;
		ScrollIndex();
		// The slot is clamped; for example, materialIndex 1 on a renderer with one material uses
		// slot 0. Reading .materials gives this renderer its own material instances.
		meshRenderer.materials[Mathf.Clamp(materialIndex, 0, meshRenderer.materials.Length - 1)].mainTexture = textures[currentIndex];
		if (emit) meshRenderer.materials[Mathf.Clamp(materialIndex, 0, meshRenderer.materials.Length - 1)].SetTexture("_EmissionMap", textures[currentIndex]);
	}

	void ScrollIndex()
	{
		int currentIndexCache = currentIndex;
		// With more than one texture this rerolls until the index changes. Because currentIndex
		// starts at 0, the first Switch never picks index 0.
		currentIndex = Random.Range(0, textures.Count);
		// With two textures, each call has a one-in-two chance of recursing again.
		if (currentIndex == currentIndexCache && textures.Count > 1) ScrollIndex();
	}
}
