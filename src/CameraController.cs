/*
 * Each physics step moves this object a smoothSpeed fraction of the remaining gap toward target
 * plus offset, so it eases in behind the target.
 */
using UnityEngine;




public class CameraController : MonoBehaviour
{
    public Transform target;
    public float smoothSpeed = 0.125f;
    public Vector3 offset;
    void FixedUpdate()
    {
        Vector3 desiredPosition = target.position + offset;
        // With smoothSpeed 0.125, a 10-unit gap shrinks to 8.75 after one step, then to about 7.66
        // after the next.
        Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed);
        transform.position = smoothedPosition;

    }
}
