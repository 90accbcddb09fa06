/*
 * Animates a wavy smoke trail on a LineRenderer using a list of particle structs, one per line
 * point. The points rise from root and wrap back to it when they reach height. Start builds height
 * times resolution points along a vertical spiral. LateUpdate raises each point by speed per
 * second, moves points that pass height to the front of the list, and redraws the line with
 * offsets that grow toward the far end, always pinning point 0 to root. The gun's OnShoot fires
 * the Shoot animator trigger, and HideSmoke collapses every point onto root.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmokeEffect : MonoBehaviour
{
    [SerializeField] private float height;
    [SerializeField] private int resolution;
    [SerializeField] private float magnitude;
    [SerializeField] private float frequency;
    [SerializeField] private float speed;
    [SerializeField] private float particleMinDistance;

    [SerializeField] private LineRenderer smokeLine;
    [SerializeField] private GunAnimator gunAnim;

    [SerializeField] private Transform root;

    private Animator animator;
    private List<particle> particles = new List<particle>();
    private particle lastActive = new particle();

    private void Awake()
    {
        animator = GetComponent<Animator>();

        if (!smokeLine)
        {
            smokeLine = GetComponent<LineRenderer>();
        }

        // Without a LineRenderer, Awake stops before hooking the gun event, and LateUpdate does
        // nothing.
        if (!smokeLine) return;

        if (animator && gunAnim)
        {
            gunAnim.OnShoot += delegate
            {
                animator.SetTrigger("Shoot");
            };
        }
    }

    private void Start()
    {
        smokeLine.positionCount = 0;

        // With height 2 and resolution 10, this creates 20 points spaced 0.1 apart vertically.
        for (int i = 0; i < height * resolution; i++)
        {
            smokeLine.positionCount += 1;

            // The phase depends on i/resolution and on time since the level loaded, so each x,z
            // pair lies on a circle of radius magnitude, with the angle advancing along the line.
            float x = Mathf.Sin((((float)i / resolution) - Time.timeSinceLevelLoad) * frequency * height * Mathf.PI) * magnitude;
            float z = Mathf.Cos((((float)i / resolution) - Time.timeSinceLevelLoad) * frequency * height * Mathf.PI) * magnitude;
            float y = Mathf.Min(i, height * resolution) / resolution;

            Vector3 pos = root.position + (Vector3.up * y);
            Vector3 offset = (Vector3.right * x) + (Vector3.forward * z);

            // A point is active only if it lies at least particleMinDistance from the previous
            // one, so the first point is never active; active only affects which gizmos are drawn.
            bool active = particles.Count >= 1 ? Vector3.Distance(particles[particles.Count - 1].position, pos) >= particleMinDistance : false;

            particle p = new particle(pos, offset, y, active);

            particles.Add(p);
        }
    }

    private Vector3 lastPos = Vector3.zero;

    private void LateUpdate()
    {
        if (!smokeLine) return;

        for (int i = 0; i < particles.Count; i++)
        {
            particle p = particles[i];

            // particle is a struct, so p is a copy; both branches below write the result back into
            // the list.
            p.Update(Time.deltaTime * speed);

            // A point past height keeps the remainder of its rise and restarts at root; for
            // example, rise 2.05 with height 2 becomes 0.05.
            if (p.rise >= height)
            {
                p.rise = p.rise % height;
                p.position = root.position;

                bool active = Vector3.Distance(lastActive.position, p.position) >= particleMinDistance;

                if (active)
                {
                    lastActive = p;
                }

                // Moving the recycled point to index 0 keeps the list ordered from most recently
                // reset to oldest. The elements before i shift up by one, so the loop still
                // reaches the next unprocessed point.
                particles.RemoveAt(i);
                particles.Insert(0, new particle(p, active));
            }
            else
            {
                particles[i] = new particle(p, p.active);
            }
        }

        for (int i = 0; i < particles.Count; i++)
        {
            // t runs from 0 at index 0 to just under 1 at the last point, so the sideways offset
            // widens as the smoke rises.
            float t = (float)i / particles.Count;
            particle p = particles[i];

            smokeLine.SetPosition(i, p.position + (p.offset * t));
        }

        // Point 0 is pinned to root, so the trail always starts at the emitter.
        smokeLine.SetPosition(0, root.position);

        lastPos = root.position;
    }

    private void OnDrawGizmos()
    {
        for (int i = 0; i < particles.Count; i++)
        {
            if (!particles[i].active) continue;

            float t = (float)i / particles.Count;

            Gizmos.color = (Color.red * (1 - t)) + (Color.blue * t);
            Gizmos.DrawSphere(particles[i].position, 0.01f);
        }
    }

    public void HideSmoke()
    {
        for (int i = 0; i < particles.Count; i++)
        {
            particle p = particles[i];
            // Every point moves onto root and keeps its rise, so the line collapses until the
            // points climb again.
            particles[i] = new particle(root.position, p.offset, p.rise, true);
        }
    }

    /// <summary>
    /// This is a mutable struct, so each change has to be stored back into the list; the copy
    /// constructor does that while setting active.
    /// </summary>
    public struct particle
    {
        public bool active;
        public Vector3 position;
        public Vector3 offset;
        public float rise;

        public particle(Vector3 position, Vector3 offset, float rise, bool active)
        {
            this.position = position;
            this.offset = offset;
            this.rise = rise;
            this.active = active;
        }

        public particle(particle clone, bool active)
        {
            this.position = clone.position;
            this.offset = clone.offset;
            this.rise = clone.rise;
            this.active = active;
        }

        public void Update(float amount)
        {
            // Position and rise grow by the same amount, so rise tracks height above the point's
            // last reset.
            this.position = new Vector3(position.x, position.y + amount, position.z);
            this.rise += amount;
        }
    }
}
