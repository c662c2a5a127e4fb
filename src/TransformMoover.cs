/*
 * Starts a coroutine on this object that moves its transform to a target's position, along either
 * a parabola or a straight line, at Speed.
 */
using game;
using UnityEngine;

public class TransformMoover : MonoBehaviour
{
    public float Speed = 5.0f;

    public void JumpTo(Transform target)
    {
        // target.position is a Vector3 copied at call time, so later movement of the target is not
        // followed. Earlier moves are not stopped and run alongside.
        StartCoroutine(MoveCurves.Parabola(transform, target.position, Speed, true));
    }

    public void MoveTo(Transform target)
    {
        StartCoroutine(MoveCurves.Line(transform, target.position, Speed));
    }
}
