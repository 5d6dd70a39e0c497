using UnityEngine;

/// <summary>
/// The creep data asset's prefab and model, as the project's assets hold them: a creep body (its
/// collider, rigidbody, status, combat side, loot, awareness, pathfinder and the given behaviour)
/// with its pushing collider, hit relay, target rotation, render and aggro icon as children.
/// </summary>
public static class Creeps
{
    public static void Make(ScriptableCreep creep, ScriptableLootTable loot, ScriptableCombatElement element) => Make(creep, loot, element, typeof(CreepBehavior_StandardCreep));

    /// <summary>A creep of the given behaviour (a CreepBehavior type), with the behaviour's own parts (build).</summary>
    public static void Make(ScriptableCreep creep, ScriptableLootTable loot, ScriptableCombatElement element, System.Type behaviour, System.Action<GameObject> build = null)
    {
        creep._combatElement = element;
        // Its aggro target is whom it takes at run time; its model object, the copy it makes.
        SceneFill.Leave<Creep>(nameof(Creep._aggroedNetObj), nameof(Creep._creepObject));
        // The model: its body renderer carries the base material and the glow material (slot 1); each
        // creep shows its own copy.
        creep._generalCreepVisual.i_model = SceneFill.Prefab(creep._creepName + " Model", m =>
            FirstScene.Part(m, "_body", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>().materials = new[] { new Material((Shader)null), new Material((Shader)null) });
        creep._creepObject = SceneFill.Prefab("_creep" + creep._creepName, go =>
        {
            var c = go.GetComponent<Creep>();
            c._scriptCreep = creep;
            c._creepPushCollider = FirstScene.Part(go, "_pushCollider", typeof(CapsuleCollider), typeof(CreepPushCollision)).GetComponent<CapsuleCollider>();
            c._creepRigidbodyCollider = go.GetComponent<CapsuleCollider>();
            c._aggroIconAnim = FirstScene.Part(go, "_aggroIcon", typeof(Animator)).GetComponent<Animator>();
            FirstScene.Part(go, "_hitRelay", typeof(BypassColliderRelay), typeof(HitComponent));
            FirstScene.Part(go, "_targetRotation", typeof(TargetRotation));
            FirstScene.Part(go, "_render", typeof(RenderModify));
            c._combatScript = go.GetComponent<CombatCreep>();
            // Its weapon: a hitbox (off until a swing) dealing 5 base damage; it swings every 1.5 s when within 2 of its target.
            var weapon = FirstScene.Part(go, "_creepWeapon", typeof(BoxCollider), typeof(Statistics_Weapon), typeof(CombatCollider));
            (weapon.GetComponent<BoxCollider>().isTrigger, weapon.GetComponent<BoxCollider>().enabled) = (true, false);
            (weapon.GetComponent<BoxCollider>().center, weapon.GetComponent<BoxCollider>().size) = (new Vector3(0, 0, 1.25f), new Vector3(1.5f, 2, 2));
            weapon.GetComponent<CombatCollider>()._damage = 5;
            c._combatScript._creepWeapon = weapon;
            go.GetComponent<CreepBehavior>()._creepCombatColliders = new[] { weapon.GetComponent<CombatCollider>() };
            if (go.GetComponent<CreepBehavior>() is CreepBehavior_StandardCreep standard) standard._attackRate = 1.5f;
            // It walks at 4 (turning quickly) and stops within 2 of its target; its body slows without a push.
            var path = go.GetComponent<RaycastPathFinder>();
            (path._targetStoppingDistance, path._baseMovSpeed, path._turnSpeed) = (2, 4, 10);
            go.GetComponent<Rigidbody>().drag = 5;
            // Its awareness: a trigger sphere of 10 around it.
            var sphere = FirstScene.Part(go, "_awarenessSphere", typeof(SphereCollider)).GetComponent<SphereCollider>();
            (sphere.isTrigger, sphere.radius) = (true, 10);
            go.GetComponent<CreepAwareness>()._awarenessSphere = sphere;
            var drops = go.GetComponent<ItemDropEntity>();
            drops._itemDrops = creep._itemDrops;
            drops._lootTableOverride = loot;
            drops._currencyRate = drops._currentCoinRate = 1;
            build?.Invoke(go);
        }, typeof(Mirror.NetworkIdentity), typeof(Rigidbody), typeof(CapsuleCollider), typeof(AudioSource), typeof(Animator),
            typeof(StatusEntity), typeof(CombatCreep), typeof(Statistics), typeof(ItemDropEntity), typeof(CreepAwareness),
            typeof(RaycastPathFinder), behaviour, typeof(Creep));
    }
}
