// Stand-in for the DynamicBone plug-in (jiggle bones): holds the parameters set on it; there is no bone simulation.
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
    public Vector3 _Gravity;
    public float _Elasticity, _Inert, _Damping;
}
