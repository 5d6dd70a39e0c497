using UnityEngine;
using Mirror;
using System.Linq; //<- for queries

public partial class PlayerCombat
{
    [TargetRpc]
    public void Target_CancelBlock(){
        // Sent only to the owning client, which drives its own animator for block and parry.
        _pAnimator.SetBool("Parrying", false); //<-- INVOKED AT ALL TIMES
        _pAnimator.SetBool("Blocking", false); //<-- INVOKED AT ALL TIMES
    }
}
