/*
 * Moves the object around a circle of the given radius in the XY plane, at the angle
 * realtimeSinceStartup × speed, centred on the world origin or on offset. Each frame it also spins
 * the object about its own forward axis at speed × 100 degrees per second.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class SinRot : MonoBehaviour
{
    public float radius = 2;
    public float speed = 1.5f;
    public bool offsetIsCenter;
    public Vector3 offset;

    //extra
    public RectTransform pos;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        // Uses unscaled real time, so pausing timeScale does not stop the orbit. Example: speed
        // 1.5 and radius 2 at time 0 give (2, 0, 0).
        transform.position = new Vector3(Mathf.Cos(Time.realtimeSinceStartup * speed) * radius, Mathf.Sin(Time.realtimeSinceStartup * speed) * radius, 0);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (offsetIsCenter == false)
            transform.position = new Vector3(Mathf.Cos(Time.realtimeSinceStartup * speed) * radius, Mathf.Sin(Time.realtimeSinceStartup * speed) * radius, 0);
        else
            transform.position = offset + new Vector3(Mathf.Cos(Time.realtimeSinceStartup * speed) * radius, Mathf.Sin(Time.realtimeSinceStartup * speed) * radius, 0);

        // Rotating around its own position spins the object in place without moving it off the
        // circle.
        transform.RotateAround(transform.position, transform.forward, Time.deltaTime * (speed * 100));
    }
}
