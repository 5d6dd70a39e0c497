// Stand-in for the Invector third-person controller plug-in: the controller flags that src sets.
using UnityEngine;

namespace Invector.vCharacterController
{
    public class vThirdPersonController : MonoBehaviour
    {
        public bool isStrafing, applyAiControl;
    }
}
