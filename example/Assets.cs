using UnityEngine;

/// <summary>The game's data assets that the jobs need, made once as the project's assets would be.</summary>
public partial class Assets
{
    public ScriptablePlayerRace _race;
    public ScriptablePlayerBaseClass _class;
    public ScriptableWeapon _weapon;
    public ScriptableWeaponType _unarmed;
    public ScriptableChestpiece _armor;
    public ScriptableStatusConsumable _potion;
    public ScriptableLootTable _loot;
    public ScriptableCreep _creep;
    public ScriptableSkill _skill;
    public ScriptableStatusCondition _condition;
    public ScriptableQuest _quest;
    public ScriptableShopkeep _shopkeep;
    public ScriptableDialogData _dialog;
    partial void Bank_Menu(StatLogics s);
    partial void Bank_Host(StatLogics s);
    partial void Bank_Player(StatLogics s);
    partial void Bank_Items(StatLogics s);
    partial void Bank_Interface(StatLogics s);
    partial void Bank_Creeps(StatLogics s);
    partial void Bank_World(StatLogics s);
    partial void Make_Menu();
    partial void Make_Host();
    partial void Make_Player();
    partial void Make_Items();
    partial void Make_Interface();
    partial void Make_Creeps();
    partial void Make_World();

    public static Assets Make()
    {
        var a = new Assets();
        a._race = New<ScriptablePlayerRace>("Human", r => { r._raceName = "Human"; r._raceModel = RaceModel("Human Model"); });
        a._class = New<ScriptablePlayerBaseClass>("Fighter"); a._class._className = "Fighter";
        // The class's four attributes (strength, intellect, dexterity, fervor), each up by one a level.
        foreach (var n in new[] { "Strength", "Intellect", "Dexterity", "Fervor" }) a._class._defaultAttributes.Add(new AttributeStruct { _attributeName = n });
        a._class._levelUpAttribute.AddRange(new[] { 1, 1, 1, 1 });
        a._weapon = New<ScriptableWeapon>("Wooden Sword"); a._weapon._itemName = "Wooden Sword";
        // The sword is of the sword type; a player without a weapon fights by the unarmed type.
        a._weapon.weaponType = New<ScriptableWeaponType>("Sword", t => { t._weaponTypeName = "Sword"; t._combatParams = Swings(); });
        a._unarmed = New<ScriptableWeaponType>("Unarmed", t => t._weaponTypeName = "Unarmed");
        a._armor = New<ScriptableChestpiece>("Cloth Shirt"); a._armor._itemName = "Cloth Shirt";
        a._potion = New<ScriptableStatusConsumable>("Health Potion"); a._potion._itemName = "Health Potion";
        a._potion._healthApply = 50;
        // The item kinds and equip slots the editor saves with the items, and their dropped world objects.
        (a._weapon._itemType, a._weapon._equipType, a._armor._itemType, a._armor._equipType, a._potion._itemType) = (ItemType.Weapon, ItemEquipType.Weapon, ItemType.Armor, ItemEquipType.Chest, ItemType.Consumable);
        foreach (ScriptableItem item in new ScriptableItem[] { a._weapon, a._armor, a._potion }) item._itemPrefab = DropPrefab(item);
        a._loot = New<ScriptableLootTable>("Slime Loot");
        a._creep = New<ScriptableCreep>("Slime"); a._creep._creepName = "Slime";
        // The slime's loot table picks a gear item, which it always drops; it gives 40 exp and has 30 health.
        a._loot._lootGear = new[] { 0 };
        a._creep._creepLevel = 1; a._creep._creepStatStruct._maxHealth = 30; a._creep._creepStatStruct.currentEXP = 40;
        a._creep._itemDrops = new[] { new ItemDrop { _itemData = new ItemData { _useLootTable = true }, _dropChance = 100 } };
        Creeps.Make(a._creep, a._loot, New<ScriptableCombatElement>("Neutral"));
        a._skill = New<ScriptableSkill>("Slash"); a._skill._skillName = "Slash";
        a._race._racialSkills = new[] { a._skill };
        a._condition = New<ScriptableStatusCondition>("Poison"); a._condition._conditionName = "Poison";
        a._quest = New<ScriptableQuest>("Slime Hunt"); a._quest._questName = "Slime Hunt";
        // The slime hunt: slay two slimes, for a tenth of a level's experience, 150 coins and two potions.
        a._quest._questDescription = "Slay two slimes.";
        a._quest._creepKillProgression = new[] { new QuestObjective { _creepBase = a._creep, _quantityForCompletion = 2, _killProgressionMessage = "Slimes slain!" } };
        (a._quest._questExperiencePercentage, a._quest._questCurrencyReward) = (0.1f, 150);
        a._quest._questItemRewards = new[] { new QuestItemReward { _itemGained = a._potion, _itemTag = a._potion._itemName, _quantity = 2 } };
        AccountTables(a._quest);
        a._shopkeep = New<ScriptableShopkeep>("General Store");
        a._dialog = New<ScriptableDialogData>("Greeter");
        // The store always has potions at 10; the greeter (an NPC named so) says two lines.
        a._potion._vendorCost = 10;
        a._shopkeep._shopName = "General Store";
        a._shopkeep._shopkeepItemTables = new[] { new ShopkeepItemTable { _item = a._potion } };
        a._dialog._dialogBranches = new[] { new DialogBranch { _branchTag = "greet", _dialogHistory = new[] {
            new Dialog { _npcId = "Greeter", _dialogText = "Welcome to town!" }, new Dialog { _npcId = "Greeter", _dialogText = "Safe travels." } } } };
        // Each area's data (example/Assets.<area>.cs).
        a.Make_Menu();
        a.Make_Host();
        a.Make_Player();
        a.Make_Items();
        a.Make_Interface();
        a.Make_Creeps();
        a.Make_World();
        return a;
    }

    public StatLogics StatBank()
    {
        var s = new StatLogics();
        s._equipment._cachedItems = new ScriptableItem[] { _weapon, _armor, _potion };
        s._cachedCreeps = new[] { _creep };
        s._cachedConditions = new ScriptableCondition[] { _condition };
        s._cachedFactions = new[] { _class };
        s.cachedObjectSkills = new[] { _skill };
        s._cachedRaces = new[] { _race };
        s.cachedQuests = new[] { _quest };
        // Each area's assets that the game looks up by name.
        Bank_Menu(s);
        Bank_Host(s);
        Bank_Player(s);
        Bank_Items(s);
        Bank_Interface(s);
        Bank_Creeps(s);
        Bank_World(s);
        return s;
    }

    /// <summary>
    /// A race's model: the model object whose first child is the body (the race model with its
    /// equipment display, the body mesh as its first renderer). Its face is not made: the face's
    /// expressions need the model's player, which nothing sets on the model.
    /// </summary>
    static GameObject RaceModel(string name)
    {
        var body = SceneFill.Prefab(name, m => FirstScene.Part(m, "_body", typeof(PlayerRaceModel), typeof(RaceModelEquipDisplay))).transform.GetChild(0).GetComponent<PlayerRaceModel>();
        body._faceMesh = null;
        body._myRenderer = new Renderer[] { body._baseBodyMesh };
        return body.transform.parent.gameObject;
    }

    /// <summary>
    /// The world object an item is when dropped: a networked body a player picks up, with the module
    /// of its kind naming the item it stands for.
    /// </summary>
    static GameObject DropPrefab(ScriptableItem item)
    {
        var go = SceneFill.Prefab(item.name + " (Drop)", typeof(Mirror.NetworkIdentity), typeof(Rigidbody), typeof(CapsuleCollider), typeof(Net_ItemObject),
            typeof(ItemObject), typeof(ItemObjectVisual), item is ScriptableConsumable ? typeof(ConsumableModule) : typeof(EquipmentModule));
        var drop = go.GetComponent<ItemObject>();
        drop._foundItem = item;
        drop._consumableModule = go.GetComponent<ConsumableModule>();
        drop._equipmentModule = go.GetComponent<EquipmentModule>();
        if (drop._consumableModule != null) drop._consumableModule._scriptableConsumable = (ScriptableConsumable)item;
        if (drop._equipmentModule != null) drop._equipmentModule._scriptableEquipment = (ScriptableEquipment)item;
        return go;
    }

    /// <summary>The account service's quest and item tables: the quests with the reward items its server rolls.</summary>
    static void AccountTables(params ScriptableQuest[] quests)
    {
        var (questTable, itemTable) = (protoMMO_AccountApi.ProtoMmo_Schema.Quests_Schema._ScriptableQuests, protoMMO_AccountApi.ProtoMmo_Schema.Items_Schema._ScriptableItems);
        questTable.Clear(); itemTable.Clear();
        foreach (var q in quests)
        {
            var entry = new protoMMO_AccountApi.QuestSchema { Tag = q._questName };
            foreach (var r in q._questItemRewards)
            {
                entry.ItemRewards.Add(new protoMMO_AccountApi.ItemInstance { ItemTag = r._itemTag, Quantity = r._quantity });
                itemTable[r._itemTag] = new protoMMO_AccountApi.ItemSchema { Tag = r._itemTag };
            }
            questTable.Add(entry);
        }
    }

    /// <summary>A data asset named so, its fields set by init (if given) and the rest filled.</summary>
    static T New<T>(string name, System.Action<T> init = null) where T : ScriptableObject
    {
        var o = ScriptableObject.CreateInstance<T>();
        o.name = name;
        init?.Invoke(o);
        SceneFill.Fill(o, null);
        return o;
    }
}
