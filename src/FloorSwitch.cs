/*
 * Tracks on the server what stands on a pressure switch and turns that into a synced pressed flag.
 * Its hook plays the matching sound, particle and animation. Players press the switch once their
 * accumulated stay time reaches the step threshold, while push blocks press it at once. Each
 * tracked player also gets this switch's NetTrigger in its own list, and both lists are trimmed
 * together on exit. The buffer decays in Update only while the switch is idle.
 */
using System.Collections.Generic;
using Mirror;
using Random = UnityEngine.Random;

using UnityEngine;
using UnityEngine.UI;

public class FloorSwitch : NetworkBehaviour
{

        [Header("Dungeon Floor Switch")]
        [SerializeField] public NetTrigger _netTrigger;
        [SerializeField] public FloorSwitchType _floorSwitchType;
        public enum FloorSwitchType : byte { PLAYER_STEP, PUSHBLOCK_STEP, ANY_STEP } 
        [SerializeField] public Animator _floorSwitchAnim;
        [SerializeField] public ParticleSystem _switchParticle;
        
        [Space]
        [SerializeField] public float _setPlayerStepBuffer;
        [SerializeField] public float _resetTimer = 1f;
        /// <summary>
        /// Mirror calls the hook when the synced value changes; it also assigns the new value so
        /// the branch below reads it.
        /// </summary>
        [SyncVar(hook = nameof(OnFloorSwitchPressed))] public bool _isPressed;
        [SerializeField] public bool _unpressOnTriggerExit;
        
        /// <summary>
        /// Players currently counted on the switch, each at most once; push blocks are stored under
        /// their owning player.
        /// </summary>
        public readonly List<Player> _peersOnSwitch = new List<Player>();
        public float _playerStepBuffer;

        [Header("Audio")]
        [SerializeField] public AudioSource _aSrc_unpressed;
        [SerializeField] public AudioSource _aSrc_pressed;

        public void OnFloorSwitchPressed(bool _old, bool _new)
        {
            _isPressed = _new;

            if (_isPressed)
            {
                // Stopping the opposite clip first keeps the pressed and released sounds from
                // overlapping.
                if (_aSrc_unpressed.isPlaying)
                {
                    _aSrc_unpressed.Stop();
                }

                _aSrc_pressed.Play();
                _switchParticle.Play();
                _floorSwitchAnim.Play("floor_switch_pressed");
                
            }
            else
            {
                if (_aSrc_pressed.isPlaying)
                {
                    _aSrc_pressed.Stop();
                }
                
                _aSrc_unpressed.Play();
                _switchParticle.Stop();
                _floorSwitchAnim.Play("floor_switch_unpressed");
            }
        }

        public void Update()
        {
            // The step buffer only decays while the switch is unpressed and no peer stands on it, so
            // a pressed switch keeps its accumulated time.
            if (!_isPressed && _peersOnSwitch.Count == 0 && _playerStepBuffer > 0)
            {
                _playerStepBuffer -= Time.deltaTime;
            }
        }

        [ServerCallback]
        public void OnTriggerStay(Collider other)
        {
            // A player is added to the list once; the buffer grows on every stay frame they stand there.
            if ((_floorSwitchType == FloorSwitchType.PLAYER_STEP || _floorSwitchType == FloorSwitchType.ANY_STEP)
            && other.tag == "Player")
            {
                Player _player = other.GetComponent<Player>();
                if (!_peersOnSwitch.Contains(_player))
                {
                    _player._peersOnFloorSwitch.Add(_netTrigger);
                    _peersOnSwitch.Add(_player);
                }
   
                // Example: with a threshold of 0.5 and stay frames of 0.02 seconds, the switch
                // presses on about the 25th frame, and the buffer keeps growing after that.
                _playerStepBuffer += Time.deltaTime;
                
                if (_playerStepBuffer >= _setPlayerStepBuffer)
                {
                    _isPressed = true;
                }   
            }
            else if (other.tag == "Environment"
            && (_floorSwitchType == FloorSwitchType.PUSHBLOCK_STEP || _floorSwitchType == FloorSwitchType.ANY_STEP)
            && !_peersOnSwitch.Contains(other.GetComponent<PushBlock>()._parentPlayer))
            {
                // Push blocks are tracked under their owning player, once, so removal on exit only
                // matches when the leaving collider itself has a Player component. A block at rest
                // (its pusher let go) presses the switch without one.
                Player _player = other.GetComponent<PushBlock>()._parentPlayer;
                if (_player != null)
                {
                    _player._peersOnFloorSwitch.Add(_netTrigger);
                    _peersOnSwitch.Add(_player);
                }

                _isPressed = true;   
            }
    
        }

        [ServerCallback]
        public void OnTriggerExit(Collider other)
        {
            // Looks up the leaving collider's Player. The switch unpresses only when the last
            // tracked player leaves and unpress-on-exit is set, and it resets the buffer so the
            // next press needs the full wait again.
            if (_peersOnSwitch.Contains(other.GetComponent<Player>()))
            {
                Player _player = other.GetComponent<Player>();
                _player._peersOnFloorSwitch.Remove(_netTrigger);
                _peersOnSwitch.Remove(_player);
            
                if (_unpressOnTriggerExit && _peersOnSwitch.Count == 0)
                {
                    _playerStepBuffer = 0;
                    _isPressed = false;
                }
            }
        }

}
