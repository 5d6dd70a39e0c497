/*
 * Builds what a dropped item looks like. On enable it hides the pickup visual, reads a rarity
 * colour and then rebuilds the display from the owning ItemObject's item. Apply_ItemObjectVisual
 * first hides the shared containers with Disable_AllVisuals. Then, for Gear items only, it turns
 * on the icon, the mesh pieces for the equip slot and the rarity particles. ItemObject.OnEnable
 * calls Apply_ItemObjectVisual as well, so each rebuild uses whatever _foundItem and
 * _local_itemData hold at that moment. Sounds play by rarity, and Handle_ItemPickupVisual starts a
 * blinking coroutine that leaves the whole visual hidden.
 */
using Mirror;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemObjectVisual : MonoBehaviour
{
    #region General Visual Params
    //Scripts
    public ItemObject _itemObject;

    [Header("Item Object Nametag")]
    public Text _itemNameText;
    [SerializeField] public NameTagElement _nameTagElement;

    [Header("Item Object Visual")]
    public GameObject _visualRootObject;              //parent for all UI visuals
    /// <summary>
    /// Turned off in Init_ItemVisual and back on for gear items in Apply_ItemObjectVisual.
    /// </summary>
    public GameObject _itemVisualObject;              //visual turns on on item obj pickup
    public ParticleSystem _itemObjectParticle;       //visual particle on pickup, disable on unspawn
    /// <summary>
    /// Taken from InGameUI's rarity colour array, indexed by rarity; a Common item keeps the
    /// previous value.
    /// </summary>
    public Color _setItemRarityColor;

    //bools
    public bool _followPlayerOnPickup;
    public bool _flashVisual;
    /// <summary>
    /// Set true when Handle_ItemPickupVisual starts the flash coroutine.
    /// </summary>
    public bool _isFlashing;

    #region sprite visual params
    [Header("Sprite Icon Visual")]
    [SerializeField] public GameObject _spriteVisualContainer;
    [SerializeField] public SpriteRenderer _itemVisualSpriteRend;
    [SerializeField] public SpriteRenderer _itemVisualErrorSpriteRend;
    public GameObject _itemVisualMeshObject;         //when sphere is placed, need to disable for weapons meshes, etc - error in mesh appearance
    [SerializeField] public float _pickupFadeSpeed;
    #endregion
    #region equip visual params

    [Header("Equip Display Visual")]
    [SerializeField] public GameObject _equipMeshVisualContainer;          //equipment mesh container

    [SerializeField] public GameObject _helmEquipMeshContainer;            //local store helms, load sprite icon based on helm display type - local param
    [SerializeField] public MeshRenderer _shieldMeshObject;                //store weapons
    [SerializeField] public SkinnedMeshRenderer _capeMeshObject;
    [SerializeField] public MeshRenderer _chestPieceMeshObject;           //store tops
    [SerializeField] public MeshRenderer _armsMeshObject;
    [SerializeField] public MeshRenderer _robeSkirtObject;
    [SerializeField] public MeshRenderer _baseLeggingsMeshObject;           //store bottoms
    [SerializeField] public MeshRenderer _lowerLeggingsMeshObject;
    /// <summary>
    /// Rarity particles. The rare one is also switched on by the Exotic threshold in
    /// Apply_ItemObjectVisual, so one item can show two of these at once.
    /// </summary>
    [SerializeField] public ParticleSystem _rareParticleEffect;
    [SerializeField] public ParticleSystem _exoticParticleEffect;
    [SerializeField] public ParticleSystem _legendaryParticleEffect;
    
    [Space]
    [SerializeField] public MeshRenderer _weaponMeshObject;
    [SerializeField] public MeshRenderer _doubleWeaponMeshObject;
    #endregion

    #region currency display
    [Header("Currency Display Visual")]
    [SerializeField] public GameObject _currencyMeshVisualContainer;
    [SerializeField] public GameObject[] _currencyMeshes;               //SO Item UI Visual setup - sprites currency
    #endregion

    [Header("Audio")]
    [SerializeField] public AudioSource _spawnSound_00;
    [SerializeField] public AudioSource _spawnSound_01;
    [SerializeField] public AudioSource _aSrc_rareSpawn;

    public AudioSource[] _aSrcCache;
    #endregion

    #region Awake
    public void Awake()
    {
    }

    /// <summary>
    /// Runs the rarity setup and then rebuilds the display. Because ItemObject.OnEnable also
    /// rebuilds it, enabling can rebuild twice, and each pass starts from Disable_AllVisuals.
    /// </summary>
    public void OnEnable()
    {
        Init_ItemVisual();

        //apply equip visuals locally -> set equip item obj update cmd on Item Object Prompt - once per object - sets visuals on all players
        Apply_ItemObjectVisual();
    }
    #endregion

    #region Item Obj Visual Logic
    /// <summary>
    /// Hides the pickup visual. For Uncommon and rarer items it stores the rarity colour by casting
    /// the rarity to an index, e.g. Exotic is 3. InGameUI._current must exist when such an item is
    /// enabled.
    /// </summary>
    public void Init_ItemVisual()
    {
        _itemVisualObject.SetActive(false);     //visual disable

        //Set item rarity object color - any rarity beyond common
        if (_itemObject._foundItem != null)
            if (_itemObject._foundItem._itemRarity > ItemRarity.Common)
            {
                _setItemRarityColor = InGameUI._current._itemRarityColors[(int)_itemObject._foundItem._itemRarity];
            }
    }

    /// <summary>
    /// Nothing plays when no item is set. Rare plays the first spawn sound plus the rare source.
    /// Exotic, Unique and Legendary play the second plus the rare source. Common and Uncommon play
    /// only the first.
    /// </summary>
    public void Init_ItemDropSfx()
    {
        if (_itemObject._foundItem != null)
            if (_itemObject._foundItem._itemRarity == ItemRarity.Rare)
            {
                _spawnSound_00.Play();
                _aSrc_rareSpawn.Play();
            }

            else if (_itemObject._foundItem._itemRarity > ItemRarity.Rare)
            {
                _spawnSound_01.Play();
                _aSrc_rareSpawn.Play();
            }

            else _spawnSound_00.Play();
    }

    public void Update()
    {
        return;
    }

    /// <summary>
    /// Waits 3.75 s of real time, then hides the icon, equip, currency, weapon and helm pieces. It
    /// then blinks the root 15 times, each half-step lasting i * 5 frame-times. At 60 fps step 0
    /// takes no time and step 14 takes about 1.17 s each way, so the loop runs about 17.5 s (1050
    /// frame-times) and the blinks slow down. These later waits use scaled time, unlike the first
    /// delay.
    /// </summary>
    public IEnumerator Init_FlashObject()
    {
        yield return new WaitForSecondsRealtime(3.75f);

        _spriteVisualContainer.SetActive(false);
        _equipMeshVisualContainer.SetActive(false);
        _currencyMeshVisualContainer.SetActive(false);
        _doubleWeaponMeshObject.enabled = false;
        _weaponMeshObject.enabled = false;
        _helmEquipMeshContainer.SetActive(false);

        for (int i = 0; i < 15; i++)
        {
            _visualRootObject.SetActive(false);
            yield return new WaitForSeconds(i * 5 * Time.deltaTime);
            _visualRootObject.SetActive(true);
            yield return new WaitForSeconds(i * 5 * Time.deltaTime);
        }

        _visualRootObject.SetActive(false);
    }

    /// <summary>
    /// Called by ItemObject.Init_ItemObjectPickup. Mirror's ClientCallback makes it return where no
    /// client is active, so a dedicated server plays nothing. Sounds are picked by rarity the same
    /// way as in Init_ItemDropSfx.
    /// </summary>
    [Mirror.ClientCallback]
    public void Handle_ItemObjAudio()
    {
        //sounds
        if (_itemObject._foundItem != null)
        {
            if (_itemObject._foundItem._itemRarity == ItemRarity.Rare)     //play both sounds
            {
                _spawnSound_00.Play();
                _aSrc_rareSpawn.Play();
            }

            else if (_itemObject._foundItem._itemRarity > ItemRarity.Rare)              //more rare than rare - exotic and above
            {
                _spawnSound_01.Play();                                                  //exotic special impact sound, epic, etc
                _aSrc_rareSpawn.Play();
            }

            else _spawnSound_00.Play();
        }
    }

    /// <summary>
    /// Rebuilds from scratch: shared pieces are hidden first so a previous item's icon, equip and
    /// helm containers do not stay on. A null or non-gear item stays hidden. A Gear item must be a
    /// ScriptableEquipment and needs _local_itemData set, because both are cast and read.
    /// </summary>
    public void Apply_ItemObjectVisual()
    {
        Disable_AllVisuals();

        //EQUIP VISUALS ==========================================================================
        if (_itemObject._foundItem != null)
            if (_itemObject._foundItem._itemType == ItemType.Gear)
            {
                ScriptableEquipment _equipItem = (ScriptableEquipment)_itemObject._foundItem;

                _visualRootObject.SetActive(true);                  //object visual
                _itemVisualObject.SetActive(true);                  //item specific visual - vfx spawn

                // Traced per rarity with the switch at the end: Rare shows rare; Exotic shows rare
                // and exotic; Unique shows rare; Legendary shows rare and legendary; Common and
                // Uncommon show none.
                if (_itemObject._foundItem._itemRarity >= ItemRarity.Exotic)
                    _rareParticleEffect.gameObject.SetActive(true);

                else
                    _rareParticleEffect.gameObject.SetActive(false);

                #region sprite rend
                _spriteVisualContainer.SetActive(true);
                // The icon comes from the local item data's asset rather than from _foundItem.
                if(((ScriptableEquipment)_itemObject._local_itemData._item)._itemIcon != null)
                    _itemVisualSpriteRend.sprite = ((ScriptableEquipment)_itemObject._local_itemData._item)._itemIcon;                                           //override icon on item obj pickup
                else
                    _itemVisualSpriteRend.sprite = ((ScriptableEquipment)_itemObject._local_itemData._item)._itemIcon;                                           //override icon on item obj pickup
                #endregion
                #region helm



                //mesh rend
                if (_equipItem._equipType == ItemEquipType.Helm)
                {
                    #region Meshes
                    // The main player's visual fills this object's MeshFilter and the container's
                    // skinned renderer for this helm, so Player._mainPlayer must exist. The
                    // filter's mesh is then copied into the skinned renderer.
                    Player._mainPlayer._pVisual.Handle_ArmorModSkinnedMeshDisplay(GetComponent<MeshFilter>(), _equipMeshVisualContainer.GetComponent<SkinnedMeshRenderer>(), (ScriptableHelm)_itemObject._local_itemData._item, Player._mainPlayer._nickname);
                    Color _altCol = Vector4.one;            //set to white material for shader - shader handles transparency
                    // Alpha is the helm's 0 to 100 blend value scaled to 0 to 1, e.g. 75 gives
                    // 0.75, with white colour channels.
                    _altCol.a = ((ScriptableHelm)_itemObject._foundItem)._blendHelmValue / 100;
                    _equipMeshVisualContainer.GetComponent<Renderer>().material.SetColor("_BaseColor", _altCol);
                    _equipMeshVisualContainer.GetComponent<SkinnedMeshRenderer>().sharedMesh = GetComponent<MeshFilter>().sharedMesh;
                    #endregion

                    _helmEquipMeshContainer.SetActive(true);            //helmObject for all pieces

                    // Every helm child is hidden first, so at most one shape stays on after the
                    // switch; a display type not listed leaves none.
                    for(int i = 0; i < _helmEquipMeshContainer.transform.childCount; i++)
                    {
                        _helmEquipMeshContainer.transform.GetChild(i).gameObject.SetActive(false);
                    }

                    // Only the first race entry decides the shape: Helm shows child 0, Mask child
                    // 1, Tiara child 2. The container therefore needs three children and the
                    // render asset at least one entry.
                    switch(((ScriptableHelm)_itemObject._local_itemData._item)._helmRender._raceArmorRenders[0]._hraArmorDisplayType)
                    {
                            case HRA_ArmorDisplayType.Helm:
                            {
                                _helmEquipMeshContainer.transform.GetChild(0).gameObject.SetActive(true);
                                break;
                            }

                            case HRA_ArmorDisplayType.Mask:
                            {
                                _helmEquipMeshContainer.transform.GetChild(1).gameObject.SetActive(true);
                                break;
                            }

                            case HRA_ArmorDisplayType.Tiara:
                            {
                                _helmEquipMeshContainer.transform.GetChild(2).gameObject.SetActive(true);
                                break;
                            }
                    }
                }
                // After this line the helm container is active for every gear item, whatever its
                // slot.
                _helmEquipMeshContainer.SetActive(true);
                #endregion

                #region shield
                //shield
                if (_equipItem._equipType == ItemEquipType.Shield)
                {
                    // Scale is set to one before the renderer is enabled.
                    _shieldMeshObject.transform.localScale = Vector3.one;
                    _shieldMeshObject.enabled = true;
                }
                #endregion

                #region cape
                if(_equipItem._equipType == ItemEquipType.Cape)
                {
                    #region Meshes
                    // Same mesh setup as the helm, but with a fully opaque white colour.
                    Player._mainPlayer._pVisual.Handle_ArmorModSkinnedMeshDisplay(GetComponent<MeshFilter>(), _equipMeshVisualContainer.GetComponent<SkinnedMeshRenderer>(), (ScriptableCape)_itemObject._local_itemData._item, Player._mainPlayer._nickname);
                    Color _altCol = Vector4.one;            //set to white material for shader - shader handles transparency
                    _equipMeshVisualContainer.GetComponent<Renderer>().material.SetColor("_BaseColor", _altCol);
                    _equipMeshVisualContainer.GetComponent<SkinnedMeshRenderer>().sharedMesh = GetComponent<MeshFilter>().sharedMesh;
                    #endregion

                    _capeMeshObject.transform.localScale = Vector3.one;

                    _capeMeshObject.GetComponent<SkinnedMeshRenderer>().enabled = true;
                }
                #endregion

                #region chestpiece

                if (_equipItem._equipType == ItemEquipType.Chest)
                {
                    #region Meshes
                    Player._mainPlayer._pVisual.Handle_ArmorModSkinnedMeshDisplay(GetComponent<MeshFilter>(), _equipMeshVisualContainer.GetComponent<SkinnedMeshRenderer>(), (ScriptableChestpiece)_itemObject._local_itemData._item, Player._mainPlayer._nickname);
                    Color _altCol = Vector4.one;            //set to white material for shader - shader handles transparency
                    _equipMeshVisualContainer.GetComponent<Renderer>().material.SetColor("_BaseColor", _altCol);
                    _equipMeshVisualContainer.GetComponent<SkinnedMeshRenderer>().sharedMesh = GetComponent<MeshFilter>().sharedMesh;
                    #endregion

                    // The chest root is activated; its first child, the collar, is activated only
                    // when the chestpiece asset has a collar mesh.
                    _chestPieceMeshObject.gameObject.SetActive(true);               //toggle on root

                    //collar
                    if (((ScriptableChestpiece)_itemObject._foundItem)._neckCollarMesh != null)
                    {
                        _chestPieceMeshObject.transform.GetChild(0).gameObject.SetActive(true);
                    }
                }
                #endregion

                #region arms

                if (_equipItem._equipType == ItemEquipType.Arms)
                {
                    // Arms, robe skirt and legs share Apply_EquipmentDisplayParams, which
                    // activates the equip container and turns the weapon renderers off.
                    Apply_EquipmentDisplayParams();

                    _armsMeshObject.enabled = true;
                }
                #endregion

                #region robeskirt
                if (_equipItem._equipType == ItemEquipType.RobeSkirt)
                {
                    Apply_EquipmentDisplayParams();

                    _robeSkirtObject.enabled = true;
                }
                #endregion

                #region legs

                if (_equipItem._equipType == ItemEquipType.Legs)
                {
                    Apply_EquipmentDisplayParams();

                    _baseLeggingsMeshObject.enabled = true;
                    _lowerLeggingsMeshObject.enabled = true;
                }
                #endregion

                // Uncommon and Unique reach default and add no particle here.
                switch (_itemObject._foundItem._itemRarity)
                {
                    case ItemRarity.Common:
                    {
                        break;
                    }

                    case ItemRarity.Rare:
                    {
                        _rareParticleEffect.gameObject.SetActive(true);
                        break;
                    }

                    case ItemRarity.Exotic:
                    {
                        _exoticParticleEffect.gameObject.SetActive(true);
                        break;
                    }

                    case ItemRarity.Legendary:
                    {
                        _legendaryParticleEffect.gameObject.SetActive(true);
                        break;
                    }

                    default:
                    break;
                }
            }
    }

    /// <summary>
    /// Hides the sprite, equip and currency containers, both weapon renderers and the helm
    /// container. The root, the rarity particles and the shield, cape, chest, arms and leg pieces
    /// keep their current state.
    /// </summary>
    public void Disable_AllVisuals()
    {
        _spriteVisualContainer.SetActive(false);
        _equipMeshVisualContainer.SetActive(false);
        _currencyMeshVisualContainer.SetActive(false);
        _doubleWeaponMeshObject.enabled = false;
        _weaponMeshObject.enabled = false;
        _helmEquipMeshContainer.SetActive(false);
    }
    #endregion

    #region Static Extern Params
    /// <summary>
    /// Shader property IDs looked up once when the class loads, so material values can be set by
    /// integer instead of by name.
    /// </summary>
    public static readonly int _HUE = Shader.PropertyToID("_Hue");
    public static readonly int _SATURATION = Shader.PropertyToID("_Saturation");
    public static readonly int _BRIGHTNESS = Shader.PropertyToID("_Brightness");
    public static readonly int _CONTRAST = Shader.PropertyToID("_Contrast");
    public static readonly int _TINT = Shader.PropertyToID("_Tint");
    #endregion

    public struct RenderArgs
    {
        public ItemObjectVisual _itemObjVisual;
        public LayerMask _cullLayer;
    }

    /// <summary>
    /// Each call starts a new Init_FlashObject coroutine. It stops if this GameObject is
    /// deactivated or destroyed.
    /// </summary>
    public void Handle_ItemPickupVisual()
    {
        _isFlashing = true;
        StartCoroutine(Init_FlashObject());
    }

    /// <summary>
    /// Sets a white base colour, copies whatever mesh the MeshFilter currently holds into the
    /// container's skinned renderer, activates the container and turns both weapon renderers off.
    /// Unlike the helm, cape and chest branches, it does not ask the player's visual to fill the
    /// mesh first.
    /// </summary>
    public void Apply_EquipmentDisplayParams()
    {
        Color _altCol = Vector4.one;            //set to white material for shader - shader handles transparency

        _equipMeshVisualContainer.GetComponent<Renderer>().material.SetColor("_BaseColor", _altCol);    //assign mat
        _equipMeshVisualContainer.GetComponent<SkinnedMeshRenderer>().sharedMesh = GetComponent<MeshFilter>().sharedMesh;    //assign mesh found from itemObject plotters
        _equipMeshVisualContainer.SetActive(true);                  //holder object

        _weaponMeshObject.enabled = false;
        _doubleWeaponMeshObject.enabled = false;
    }
}
