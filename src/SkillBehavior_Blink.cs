/*
 * A short-range teleport skill. Init reads the player's world-space movement input, clears the
 * PlayerMove training-dummy flag and starts a coroutine. The coroutine plays a directional
 * animation, waits, moves the player forward or along the input if mana allows, applies the mana
 * change and destroys the cast object. Update can destroy the object sooner once the animation
 * check passes, and End resets the input, the flag and the press count on PlayerMove.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SkillBehavior_Blink : SkillObjectBehavior
{
    [Header("Skill Behavior - Blink")]
    [SerializeField]
    public ScriptableCondition _blinkConditionVisual;
    [SerializeField]
    public float _blinkSpeed;
    [SerializeField]
    public int _manaCost;
    public bool _executeMovement;
    public Vector3 _directionalInput;
    public int _dashPresses;


    [MethodImpl(MethodImplOptions.NoInlining)]
    // Init_SkillBehavior -> Called by parent "SkillObject.cs" to start script on Skill Object
    public override void Init_SkillBehavior()
    {
        // Each cast starts from zero presses, which Init_MovementExecution relies on to play the
        // animation only on the first press.
        _dashPresses = 0;
        var playerMove = _pVisual._player.GetComponent<PlayerMove>();
        playerMove._canTrainingDummy = false;

        // Input is captured once here; input given later during the blink does not change the
        // direction.
        if (playerMove._worldSpaceInput != Vector3.zero)
            _directionalInput = playerMove._worldSpaceInput;
        else
            _directionalInput = Vector3.zero;

        StartCoroutine(Init_MovementExecution());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    // End_SkillBehavior -> Called by parent "SkillObject.cs" to end script on Skill Object
    public override void End_SkillBehavior()
    {
        _executeMovement = false;
        var playerMove = _pVisual._player.GetComponent<PlayerMove>();
        playerMove._worldSpaceInput = Vector3.zero;
        playerMove._canTrainingDummy = true;
        _dashPresses = 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BlinkAction(Player _p)
    {
        var pMove = _p.GetComponent<PlayerMove>();
        pMove._statusEntity._isBlinking = true;
        Vector3 nextPos = Vector3.zero;
        RaycastHit nextPosRay;
        int _cachedLayerMask = GlobalConversion.AddMaskToLayerMask(LayerMask.GetMask("Terrain"));

        // With no input the blink follows the player's facing; otherwise it follows the stored
        // input vector, whose length also scales the distance.
        if (_directionalInput == Vector3.zero)
        {
            // determine future position
            nextPos = _p.transform.position + (Vector3.up * 0.01f) + (_p.transform.forward * 3f);

            // Probes 3 units down from a spot 3 units ahead, against terrain only. Terrain found
            // there on the first press gives a 1-unit step; anything else, including no terrain or
            // a later press, gives the full 3 units.
            if (Physics.Raycast(nextPos, -_p.transform.up, out nextPosRay, 3f, _cachedLayerMask) && _dashPresses == 0)
            {
                // adjust current position

                _p.transform.position += (Vector3.up * 0.01f) + (_p.transform.forward);
            }
            else
            {
                // adjust current position
                _p.transform.position += Vector3.up * 0.01f + _p.transform.forward * 3f;
            }
        }
        else
        {
            // determine future position
            nextPos = _p.transform.position + (Vector3.up * 0.01f) + (_directionalInput * 3f);

            if (Physics.Raycast(nextPos, -_p.transform.up, out nextPosRay, 3f, _cachedLayerMask) && _dashPresses == 0)
            {
                // adjust current position

                Debug.DrawLine(_p.transform.position, _p.transform.position
                    + Vector3.up +_directionalInput, Color.yellow, 3f);

                _p.transform.position += Vector3.up * 0.01f + (_directionalInput);
            }
            else
            {
                // adjust current position
                _p.transform.position += Vector3.up * 0.01f + (_directionalInput * 3f);
            }
        }

        // The new position is handed to PlayerMove.RestoreSync after either branch has moved the
        // player.
        _p._pMove.RestoreSync(_p.transform.position);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator Init_MovementExecution()
    {
        // Picks the animation variation from the stored input. x is checked before z, so diagonal
        // input uses the sideways value, and no input gives 0.
        int dir = 0;
        if (_directionalInput.x < 0)
            dir = 8;
        else if (_directionalInput.x > 0)
            dir = 2;
        else if (_directionalInput.z > 0)
            dir = 3;
        else if (_directionalInput.z < 0)
            dir = 1;

        if (_dashPresses == 0 && _pVisual._visualAnimator.enabled)
            _pVisual.Send_AnimationVariation(dir, 12, this);

        // The press count goes up before the wait, so the first press waits 0.1 s and a second
        // would wait 0.2 s.
        _dashPresses++;
        yield return new WaitForSeconds(0.1f * _dashPresses);
        // The mana check gates only the move; clearing the blink flag, Change_Mana and the destroy
        // run either way.
        if(_manaCost <= _pVisual._player.GetComponent<StatusEntity>()._currentMana)
            BlinkAction(_pVisual._player.GetComponent<Player>());

        _pVisual._player.GetComponent<PlayerMove>()._statusEntity._isBlinking = false;
        _pVisual._player.GetComponent<StatusEntity>().Change_Mana(_manaCost);
        Destroy_CastObject(gameObject);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    // Update_SkillBehavior -> Called by parent "SkillObject.cs" at once per update to adjust Skill Effect behavior, if needed at all
    public override void Update_SkillBehavior()
    {
        // Once the animation check passes the cast object is destroyed, which can happen before
        // the coroutine finishes. While the press count is 1, the animation speed modifier is
        // applied each update.
        if (_pVisual.CheckAnimation(1f))
        {
            Finish_Blink();
        }
        else if (_dashPresses == 1)
        {
            _pVisual.ModifierAnimSpeed();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Finish_Blink()
    {
        Destroy_CastObject(gameObject);
    }
}
