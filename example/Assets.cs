using UnityEngine;

/// <summary>The game's data assets that the jobs need, made once as the project's assets would be.</summary>
public class Assets
{
    public ScriptablePlayerRace _race;
    public ScriptablePlayerBaseClass _class;
    public ScriptableWeapon _weapon;
    public ScriptableChestpiece _armor;
    public ScriptableStatusConsumable _potion;
    public ScriptableLootTable _loot;
    public ScriptableCreep _creep;
    public ScriptableSkill _skill;
    public ScriptableStatusCondition _condition;
    public ScriptableQuest _quest;
    public ScriptableShopkeep _shopkeep;
    public ScriptableDialogData _dialog;

    public static Assets Make()
    {
        var a = new Assets();
        a._race = New<ScriptablePlayerRace>("Human", r => { r._raceName = "Human"; r._raceModel = RaceModel("Human Model"); });
        a._class = New<ScriptablePlayerBaseClass>("Fighter"); a._class._className = "Fighter";
        a._weapon = New<ScriptableWeapon>("Wooden Sword"); a._weapon._itemName = "Wooden Sword";
        a._armor = New<ScriptableChestpiece>("Cloth Shirt"); a._armor._itemName = "Cloth Shirt";
        a._potion = New<ScriptableStatusConsumable>("Health Potion"); a._potion._itemName = "Health Potion";
        a._loot = New<ScriptableLootTable>("Slime Loot");
        a._creep = New<ScriptableCreep>("Slime"); a._creep._creepName = "Slime";
        a._skill = New<ScriptableSkill>("Slash"); a._skill._skillName = "Slash";
        a._race._racialSkills = new[] { a._skill };
        a._condition = New<ScriptableStatusCondition>("Poison"); a._condition._conditionName = "Poison";
        a._quest = New<ScriptableQuest>("Slime Hunt"); a._quest._questName = "Slime Hunt";
        a._shopkeep = New<ScriptableShopkeep>("General Store");
        a._dialog = New<ScriptableDialogData>("Greeter");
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
