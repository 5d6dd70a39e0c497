using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>The creeps' and combat objects' part of the first scene and of the player prefab.</summary>
public static partial class FirstScene
{
    static partial void Scene_Creeps()
    {
        // The pool manager, keeping reusable copies of the condition visuals (one pool per condition, by its name).
        var pools = SceneFill.Create("_PoolManager", typeof(PoolManager)).GetComponent<PoolManager>();
        pools._emptyContainerFab = SceneFill.Prefab("_poolContainer");
        pools.containerParent = pools.transform;
        pools.objectPools = new System.Collections.Generic.List<ObjectPool> { new ObjectPool { Tag = _assets._condition._conditionName, Container = "_pool_" + _assets._condition._conditionName, FabObject = _assets._condition._conditionObject, AmountToPool = 2 } };
    }

    static partial void Player_Creeps(GameObject go)
    {
        // The sword swing's hitbox: a trigger box reaching two units ahead of the player, on its damage
        // collider's object; both off until a swing opens them.
        var combat = go.GetComponent<PlayerCombat>();
        var melee = Part(go, "_meleeDamageCollider", typeof(BoxCollider), typeof(CombatCollider));
        combat._meleeDamageCollider = melee.GetComponent<CombatCollider>();
        (combat._meleeDamageCollider.enabled, melee.GetComponent<BoxCollider>().enabled) = (false, false);
        combat._meleeHitBox = melee.GetComponent<BoxCollider>();
        (combat._meleeHitBox.isTrigger, combat._meleeHitBox.center, combat._meleeHitBox.size) = (true, new Vector3(0, 1, 1), new Vector3(2, 2, 2));
        // Its boss wake sensor: a small trigger sphere that a sleeping boss's wake-up collider notices.
        var sensor = Part(go, "_bossWakeSensor", typeof(SphereCollider));
        (sensor.tag, sensor.GetComponent<SphereCollider>().isTrigger, sensor.GetComponent<SphereCollider>().radius) = ("Boss_triggerwakeup", true, 0.5f);
    }

    static partial void Filled_Creeps()
    {
        // A hit's floating number: a text on the canvas's (shown) floating number container.
        SceneFill.Get<ContainerBook>()._floatDamageNumberObject = SceneFill.Prefab("_floatDamageNumber", typeof(TextMeshPro), typeof(DamageNumberSlot));
        SceneFill.Get<PlayerListManager>()._floatingNumberContainer.SetActive(true);
        // The boss music in the sound bank, by the names the bosses play.
        var audio = SceneFill.Get<AudioManager>();
        audio.sounds = audio.sounds.Concat(new[] { new Sound { name = "BossIntro" }, new Sound { name = "BossLoop", loop = true } }).ToArray();
    }
}
