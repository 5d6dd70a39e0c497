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

    static partial void Filled_Creeps()
    {
        // A hit's floating number: a text on the canvas's (shown) floating number container.
        SceneFill.Get<ContainerBook>()._floatDamageNumberObject = SceneFill.Prefab("_floatDamageNumber", typeof(TextMeshPro), typeof(DamageNumberSlot));
        SceneFill.Get<PlayerListManager>()._floatingNumberContainer.SetActive(true);
    }
}
