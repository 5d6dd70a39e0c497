/*
 * Turns this object every LateUpdate to face the same way as the camera, optionally taking
 * Camera.main each frame; with ignoreY it uses world up instead of the camera's up.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class Billboard : MonoBehaviour
{
	[SerializeField] public Camera m_Camera;
    [SerializeField] public bool findMainCamera = false;
    [SerializeField] public bool ignoreY = false;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
	{
        if (findMainCamera == true)
            m_Camera = Camera.main;

        if (ignoreY == true)
            transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward);
        else
            transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward, m_Camera.transform.rotation * Vector3.up);
    }
}
