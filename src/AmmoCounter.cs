/*
 * Keeps a stack of ammo icons in step with the scene's Gun. Each shot pops the top icon and plays
 * its removal. Each reload start pushes new icons one at a time, after an initial delay. Start
 * subscribes to the gun's fired and reload events, then runs one reload to fill the stack. Icons
 * stack upward from the pivot, spaced by the offset times the current count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AmmoCounter : MonoBehaviour
{
    [SerializeField] private AmmoIndicator indicator;
    [SerializeField] private RectTransform pivot;
    [SerializeField] private float indicatorOffset = 25;
    [SerializeField] private float reloadDelay = 0.1f;
    [SerializeField] private float reloadTime = 0.1f;
    [SerializeField] private AnimationCurve reloadTimeCurve = new AnimationCurve(new Keyframe(1, 1), new Keyframe(0, 0));

    private Gun gun;
    private Stack<AmmoIndicator> indicators = new Stack<AmmoIndicator>();
    private bool initialReload = true;

    // Start is called before the first frame update
    void Start()
    {
        gun = FindObjectOfType<Gun>();
        if (indicator && gun)
        {
            gun.OnFired += Fire;
            gun.OnStartReload += Reload;
            Reload();
        }
    }

    private void Update()
    {
        if (indicator)
        {
        }
    }

    private void Fire(bool h, Vector3 p)
    {
        RemoveIndicator();
    }

    private void Reload()
    {
        // The first call ignores Ammo, so it adds the full ammoMax. For example, with ammoMax 6,
        // later calls at Ammo 2 add only 4.
        int needs = gun.ammoMax - (initialReload ? 0 : gun.Ammo);
        StartCoroutine(PerformReload(needs));
        initialReload = false;
    }

    IEnumerator PerformReload(int count)
    {
        yield return new WaitForSeconds(reloadDelay);
        for (int i = 0; i < count; i++)
        {
            // This guard keeps the stack from passing ammoMax when two reloads overlap; a skipped
            // step also skips its wait.
            if (indicators.Count < gun.ammoMax)
            {
                AddIndicator(i == count - 1);
                // Each wait is the curve at i/count times reloadTime. With the default keys the
                // first wait is zero, and the waits grow toward the curve at (count-1)/count.
                yield return new WaitForSeconds(reloadTimeCurve.Evaluate(i / (float)count) * reloadTime);
            }
        }
    }

    private void AddIndicator(bool last)
    {
        GameObject ind = Instantiate(indicator.gameObject, transform);
        // The position is taken before the Push, so with an offset of 25 the third icon (count 2)
        // sits 50 units above the pivot.
        ind.GetComponent<AmmoIndicator>().transform.position = pivot.position + Vector3.up * indicatorOffset * indicators.Count;
        ind.GetComponent<AmmoIndicator>().Add(last);
        indicators.Push(ind.GetComponent<AmmoIndicator>());
    }

    private void RemoveIndicator()
    {
        if (indicators.Count >= 1)
        {
            indicators.Pop().Remove();
        }
    }

    private void ClearIndicators()
    {
        if (indicators.Count >= 1)
        {
            RemoveIndicator();
            // Each call pops one icon and recurses until the stack is empty.
            ClearIndicators();
        }
    }
}
