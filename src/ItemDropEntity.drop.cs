using System.Collections;
using UnityEngine;

public partial class ItemDropEntity
{
    [Header("Temp Collider")]
    public float _tempColliderTime = 1f;

    //turns the interaction collider off for a moment, so one interaction cannot drop twice
    public IEnumerator Init_TempCollider()
    {
        Collider _col = GetComponent<Collider>();
        if (_col == null)
            yield break;

        _col.enabled = false;
        yield return new WaitForSeconds(_tempColliderTime);
        _col.enabled = true;
    }

    //server: queues every entry of the loot list (and the override table's) and drops what its roll allows
    [Mirror.ServerCallback]
    public void Server_DropLoots()
    {
        _queriedItemDrops.Clear();
        _queriedItemDrops.AddRange(_itemDrops);

        if (_lootTableOverride != null)
            _queriedItemDrops.AddRange(_lootTableOverride._itemDrops);

        Interactable_DropItems();
    }
}
