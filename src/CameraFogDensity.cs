/*
 * Overrides the global fog density only while this camera renders: OnPreRender saves
 * RenderSettings.fogDensity and sets its own, and OnPostRender restores the saved value.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class CameraFogDensity : MonoBehaviour
{
    public float fogDensity = 0.03f;
    public float previousFogDensity = 0.03f;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnPreRender()
    {
        previousFogDensity = RenderSettings.fogDensity;
        RenderSettings.fogDensity = fogDensity;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnPostRender()
    {
        RenderSettings.fogDensity = previousFogDensity;
    }
}
