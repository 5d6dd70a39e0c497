using System.Linq;
using UnityEngine;

/// <summary>The creeps' and combat objects' data assets.</summary>
public partial class Assets
{
    public ScriptableCreep _mekboar, _slimeDiva, _kingGolem, _spitter;
    public ScriptableWeapon _bow;

    partial void Make_Creeps()
    {
        // A bow, a ranged weapon whose shot is an arrow: a projectile flying 180 units a second for 2 s, dealing 10 base damage.
        var arrow = SceneFill.Prefab("Arrow", go => Projectile(go, 10, 1800, 2)._damageCreeps = true, typeof(Rigidbody), typeof(ProjectileObject));
        _bow = New<ScriptableWeapon>("Bow", w => { w._itemName = "Bow"; (w._itemType, w._equipType) = (ItemType.Weapon, ItemEquipType.Weapon); });
        _bow.weaponType = New<ScriptableWeaponType>("Bow", t => { t._weaponTypeName = "Bow"; t._isRangedWeapon = true; t._combatParams = Swings(); });
        _bow._weaponProjectileSet = New<ScriptableWeaponProjectileSet>("projectileSet_Bow", set => set._projectiles = new[] { arrow });
        // The poison's visual: a condition object that follows the poisoned entity.
        _condition._conditionObject = SceneFill.Prefab("Poison (Visual)", typeof(ConditionObject));
        _condition._duration = 5;
        // A slain slime comes back 5 s after its death. It notices a player within 10 for sure.
        _creep._respawnBuffer = 5;
        _creep._detectionRadius = 10;
        _creep._awarenessChance = 100;
        // The Mekboar: as watchful; it revs up half a second, then charges for a second at 6 over its speed.
        _mekboar = New<ScriptableCreep>("Mekboar", c => { c._creepName = "Mekboar"; c._creepLevel = 1; c._creepStatStruct._maxHealth = 60; c._detectionRadius = 10; c._awarenessChance = 100; });
        Creeps.Make(_mekboar, _loot, _creep._combatElement, typeof(CreepBehavior_Mekboar));
        var boar = _mekboar._creepObject.GetComponent<CreepBehavior_Mekboar>();
        (boar._chargeRevUpTime, boar._chargeRestBufferTime, boar._chargeCooldown, boar._distanceToDash) = (0.5f, 1f, 3f, 6f);
        // The slime diva, a boss: engaged, she keeps to the marker of her room nearest her target.
        _slimeDiva = New<ScriptableCreep>("Slime Diva", c => { c._creepName = "Slime Diva"; c._creepLevel = 3; c._creepStatStruct._maxHealth = 300; c._detectionRadius = 10; c._awarenessChance = 100; });
        // In her arena's session she stands and attacks each 2 s: a ground spike, a slime orb, or two
        // rounds of bullets (left and right) 0.4 s apart.
        Creeps.Make(_slimeDiva, _loot, _creep._combatElement, typeof(CreepBehavior_slimeDiva), go =>
        {
            var diva = go.GetComponent<CreepBehavior_slimeDiva>();
            (diva._bufferBeforeNextPosition, diva._titBulletRate, diva._titBulletAmount) = (2, 0.4f, 2);
            // Her ground spike rises half a second into its swing (the "Attack_AOE" trigger's state) where her
            // target stands: a trigger box open half a second, dealing 12 base damage.
            go.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { states = new[] { new AnimatorState { name = "Attack_AOE", trigger = "Attack_AOE",
                motion = new AnimationClip { events = new[] { new AnimationEvent { functionName = "SlimeDiva_AoeAttack", time = 0.5f } } } } } };
            diva._aoeAttackObject = SceneFill.Prefab("Slime Spike", spike =>
            {
                var hit = FirstScene.Part(spike, "_hitbox", typeof(BoxCollider), typeof(CombatCollider));
                (hit.GetComponent<BoxCollider>().isTrigger, hit.GetComponent<BoxCollider>().size) = (true, new Vector3(2, 2, 2));
                (hit.GetComponent<CombatCollider>()._damage, hit.GetComponent<CombatCollider>()._timeBeforeColliderDisable) = (12, 0.5f);
            });
            // Her orb (flying north, 30 a second for 2 s) and bullets (along her facing, as fast for 1 s) hit as an arrow does.
            diva._slimeOrbPrefab = SceneFill.Prefab("Slime Orb", o => Projectile(o, 10, 300, 2), typeof(Mirror.NetworkIdentity), typeof(Rigidbody), typeof(ProjectileObject));
            diva._titBulletPrefab = SceneFill.Prefab("Slime Bullet", b => Projectile(b, 4, 300, 1), typeof(Mirror.NetworkIdentity), typeof(Rigidbody), typeof(ProjectileObject));
        });
        // The spitting slime: as the slime, but rooted where it spawns; with its target within 12, a second into its
        // attack period, it spits for sure (its chance, and the chance it holds now, full): its spit animation's clip
        // calls the shot 0.2 s in, which looses its glob (a projectile of its own, flying 30 a second for 1 s, dealing
        // 8 base damage) at the point its aimer takes.
        _spitter = New<ScriptableCreep>("Spitting Slime", c => { c._creepName = "Spitting Slime"; c._creepLevel = 1; c._creepStatStruct._maxHealth = 30; c._detectionRadius = 10; c._awarenessChance = 100; });
        Creeps.Make(_spitter, _loot, _creep._combatElement, typeof(CreepBehavior_StandardCreep), go =>
        {
            var spitter = go.GetComponent<CreepBehavior_StandardCreep>();
            (spitter._canDistanceAttack, spitter._distanceAttackRadius, spitter._distanceAttackRate, spitter._chanceToDistanceAttack, spitter._distanceAttackChanceBuffer) = (true, 12, 1, 1, 1);
            (spitter._chosenDistanceAttackString, go.GetComponent<RaycastPathFinder>()._baseMovSpeed) = ("Attack_Spit", 0);
            spitter._projectileAimer = FirstScene.Part(go, "_projectileAimer").transform;
            var glob = FirstScene.Part(go, "_glob", typeof(Rigidbody), typeof(ProjectileObject));
            Projectile(glob, 8, 300, 1);
            glob.SetActive(false);
            spitter._projectiles = new[] { glob };
            go.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { states = new[] { new AnimatorState { name = "Attack_Spit",
                motion = new AnimationClip { events = new[] { new AnimationEvent { functionName = "CombatCreep_ShootProjectile", time = 0.2f } } } } } };
        });
        // The king golem, a boss: asleep until a player's wake sensor meets its wake-up collider (a
        // trigger sphere of 12 around it); awake, it dash-claps a target farther than 4, else sends a
        // shockwave or an eye rail. Its attack state reaches the peers through its server parameters.
        _kingGolem = New<ScriptableCreep>("King Golem", c => { c._creepName = "King Golem"; c._creepLevel = 5; c._creepStatStruct._maxHealth = 500; c._detectionRadius = 10; c._awarenessChance = 100; });
        Creeps.Make(_kingGolem, _loot, _creep._combatElement, typeof(CreepBehavior_kingGolem), go =>
        {
            var golem = go.GetComponent<CreepBehavior_kingGolem>();
            go.AddComponent<ServerParameters>();
            var wake = FirstScene.Part(go, "_wakeupCollider", typeof(SphereCollider)).GetComponent<SphereCollider>();
            (wake.isTrigger, wake.radius) = (true, 12);
            golem._wakeupCollider = wake;
            golem._shockwavePrefab = SceneFill.Prefab("Golem Shockwave", typeof(Mirror.NetworkIdentity));
            (golem._distanceToClapAttack, golem._timeBeforeDash_highHealth, golem._timeBeforeDash_lowHealth) = (4, 1, 0.5f);
            (golem._timeBeforeRotationFreeze, golem._timeBeforeRail, golem._timeBEforeRotationUnlock) = (0.5f, 1, 0.5f);
        });
    }

    /// <summary>
    /// A projectile's parts (on go, with its rigidbody and ProjectileObject): its visual, the mesh with its animator, and its
    /// hitbox, a trigger box ahead of it (under its visual) dealing the damage given; it flies (kinematic) a tenth of its
    /// speed a second for its lifetime. Its hitbox.
    /// </summary>
    static CombatCollider Projectile(GameObject go, int damage, float speed, float lifetime)
    {
        var p = go.GetComponent<ProjectileObject>();
        p._projectileVisual = FirstScene.Part(go, "_visual", typeof(MeshFilter), typeof(MeshRenderer), typeof(Animator));
        (p._meshFilter, p._meshRenderer, p._projectileAnim) = (p._projectileVisual.GetComponent<MeshFilter>(), p._projectileVisual.GetComponent<MeshRenderer>(), p._projectileVisual.GetComponent<Animator>());
        var hit = FirstScene.Part(go, "_hitbox", typeof(BoxCollider), typeof(CombatCollider));
        (hit.GetComponent<BoxCollider>().isTrigger, hit.GetComponent<BoxCollider>().center) = (true, new Vector3(0, 1, 1.5f));
        var col = hit.GetComponent<CombatCollider>();
        (col._colliderType, col._damage) = (CombatColliderType.Projectile, damage);
        p._dmgColliders = new[] { col };
        (p._projectileForwardSpeed, p._alwaysKinematic, p._projectileLifetime) = (speed, true, lifetime);
        return col;
    }

    partial void Bank_Creeps(StatLogics s)
    {
        s._cachedCreeps = new[] { _creep, _mekboar, _slimeDiva, _kingGolem, _spitter };
        s._equipment._cachedItems = s._equipment._cachedItems.Append(_bow).ToArray();   // the bow is an item to hold
    }
}
