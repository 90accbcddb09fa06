/*
 * Base for enemies that hold a rigidbody and a target. Subclasses call EnemyAwake and EnemyStart
 * themselves, and the latter aims at the scene's PlayerController. UpdateTargetPosition follows
 * that target, or a point one unit ahead when there is none.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public abstract class Enemy : MonoBehaviour
{
    protected Rigidbody body;

    protected Transform target;

    protected Vector3 targetPosition;

    protected Vector3 targetDirection
    {
        // The direction is normalized, so only direction matters and distance does not.
        get { return (targetPosition - transform.position).normalized; }
    }

    protected void EnemyAwake()
    {
        body = GetComponent<Rigidbody>();
    }

    protected void EnemyStart()
    {
        PlayerController pCont = FindObjectOfType<PlayerController>();
        if (pCont)
        {
            target = pCont.transform;
        }
    }

    protected void UpdateTargetPosition()
    {
        if (target)
        {
            targetPosition = target.position;
            return;
        }

        targetPosition = transform.position + transform.forward;
    }
}
