/*
 * Drives the on-entity client UI for a status entity. Once its StatusEntity is deployed, each
 * frame it moves floating damage numbers and removes faded ones. It also updates the name tag and
 * health bar, and shows the stamina wheel for non-players. The server reaches one client through
 * Target_Display_FloatingNumber. That call spawns a number under the canvas's floating number
 * container, records it in _floatNumberSlots and places it over this entity. Awake caches the
 * Player and Creep components that decide which displays apply.
 */
using Mirror;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;
public partial class StatusEntityGUI : NetworkBehaviour
{
    public StatusEntity _statusEntity;
    public Player _isPlayer;
    public PlayerStats _pStats;
    public PlayerCombat _pCombat;
    public PlayerVisual _pVisual;
    public Creep _isCreep;

    [Header("Status Entity UI")]
    [SerializeField]
    public NameTagElement _nameTagElement;
    public string         _lvlDisp;
    [SerializeField]
    public GameObject      _healthBarObject;
    [SerializeField]
    public Image           _healthBarFill;
    public float            _healthFillAmount;

    [Space]
    [SerializeField]
    public CanvasGroup     _stamWheelGroup;
    [SerializeField]
    public Image           _stamWheelFill;
    [SerializeField]
    public Image           _stamWheelGhostFill;
    [SerializeField]
    public Image           _stamWheelBackdrop;
    public float            _stamFillAmount;
    public float            _stamGhostFillAmount;

    [Space]
    public List<DamageNumberSlot> _floatNumberSlots;

    public void Awake(){
        _isPlayer = GetComponent<Player>();
        _isCreep = GetComponent<Creep>();
    }

    public void Update(){

        // No display work happens until the StatusEntity reports it is deployed.
        if(!GetComponent<StatusEntity>()._isDeployed) return;

        // Client
        Client_Iterate_FloatNumberSlots();
        
        // Tools
        Client_NameTagDisplay();
        
        Client_HealthbarDisplay();
        
        // Non-Player Only
        if(!_isPlayer){
            Client_StaminaWheelDisplay();
        }
    }

    [ClientCallback]
    public void Client_Iterate_FloatNumberSlots(){
        // Unity's object bool check is false once this component is destroyed, which stops the
        // loop on a dead object.
        if(this){

            for (int i = 0; i < _floatNumberSlots.Count; i++){

                if(_floatNumberSlots[i] != null){

                    _floatNumberSlots[i].Follow_TargetPoint();

                    // A number is destroyed once its text alpha reaches exactly 0. Its list slot
                    // then compares equal to null and is removed on a later frame by the branch
                    // below.
                    if(_floatNumberSlots[i].GetComponent<TextMeshPro>().alpha == 0f){

                        Destroy(_floatNumberSlots[i].gameObject);
                    }

                }else if(_floatNumberSlots[i] == null){

                    // RemoveAt shifts the next item into index i, which the loop then skips. That
                    // item is visited on the next frame instead.
                    _floatNumberSlots.RemoveAt(i);
                }

                
            }

            // When this entity holds no numbers but the canvas container still has children, every
            // child of that container is deleted, whichever entity spawned it.
            if(_floatNumberSlots.Count == 0 && GlobalHelper.GetCanvas(this.gameObject).GetComponent<PlayerListManager>()._floatingNumberContainer.transform.childCount != 0){
                GlobalHelper.DeleteAllChildren(GlobalHelper.GetCanvas(this.gameObject).GetComponent<PlayerListManager>()._floatingNumberContainer.transform);
            }
        }
    }

    [ClientCallback]
    public void Client_StaminaWheelDisplay(){
        if(_isCreep){

            // Show stamina wheel only on others
            _stamWheelGroup.alpha = _isCreep._aggroedNetObj != null ? 1f : 0f;
            // Both fills chase the same stamina ratio, 50 of 100 giving 0.5. The main fill lerps
            // at rate 12 and the ghost at rate 4, so the ghost trails behind and shows recent
            // loss.
            _stamWheelFill.fillAmount = Mathf.Lerp(_stamWheelFill.fillAmount, _statusEntity._currentStamina / _statusEntity.maxBaseStamina, 12f * Time.deltaTime);
            _stamWheelGhostFill.fillAmount = Mathf.Lerp(_stamWheelGhostFill.fillAmount, _statusEntity._currentStamina / _statusEntity.maxBaseStamina, 4f * Time.deltaTime);

        }else if(_isPlayer){

            // Players never show a wheel here.
            _stamWheelGroup.alpha = 0f;

        }
    }

    /// <summary>
    /// Mirror runs this on the one client the server targets. The spawned number follows this
    /// entity's object, while _followObj is only handed on to the color setter.
    /// </summary>
    [TargetRpc]
    public void Target_Display_FloatingNumber(NetworkIdentity _followObj, FloatTextColor _floatTextColor,  int _value){

        var _outDamageNumb = Instantiate(GlobalHelper.GetCanvas(this.gameObject).GetComponent<ContainerBook>()._floatDamageNumberObject);
        _outDamageNumb.transform.SetParent(GlobalHelper.GetCanvas(this.gameObject).GetComponent<PlayerListManager>()._floatingNumberContainer.transform);

        _floatNumberSlots.Add(_outDamageNumb.GetComponent<DamageNumberSlot>());
        _outDamageNumb.GetComponent<DamageNumberSlot>()._followObj = this.gameObject;

        // Update Base Offset Height to fit the target's body
        _outDamageNumb.GetComponent<DamageNumberSlot>()._offset.y = _statusEntity._baseHeight + 1f;
        // The horizontal jitter is drawn between minus the range's x and plus its y. Vertical
        // jitter below works the same way with its own range.
        _outDamageNumb.GetComponent<DamageNumberSlot>()._mixOffset.x = UnityEngine.Random.Range(-_outDamageNumb.GetComponent<DamageNumberSlot>()._mixHorzRanger.x, _outDamageNumb.GetComponent<DamageNumberSlot>()._mixHorzRanger.y);
        _outDamageNumb.GetComponent<DamageNumberSlot>()._mixOffset.y = UnityEngine.Random.Range(-_outDamageNumb.GetComponent<DamageNumberSlot>()._mixVertRanger.x, _outDamageNumb.GetComponent<DamageNumberSlot>()._mixVertRanger.y);

        // Color and value are set last, after position data is in place.
        _outDamageNumb.GetComponent<DamageNumberSlot>().Cmd_Set_FloatTextColor(_followObj, _floatTextColor, _value);
    }
}
