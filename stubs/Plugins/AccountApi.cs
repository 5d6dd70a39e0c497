// Stand-in for the outside account service (protoMMO_AccountApi) that PlayerQuesting names: account records and schema tables kept in memory.
using System.Collections.Generic;

namespace protoMMO_AccountApi
{
    // A player's handle on the service; its record lives in memory for the session.
    public class AccountClient { public AccountRecord Account = new AccountRecord(); }

    public class AccountRecord
    {
        public string QuestInstance = string.Empty;
        public RecordList<QuestInstance> FinishedQuests = new RecordList<QuestInstance>();
        public int[] CoinIndex = new int[4];
        public List<ItemInstance> QuestRewardItems = new List<ItemInstance>();
        // The item instances the service rolled for this account: its quest reward items.
        public ItemInventory ItemInstances;
        public AccountRecord() { ItemInstances = new ItemInventory { ItemClasses = QuestRewardItems }; }
    }

    public class RecordList<T>
    {
        public List<T> repeatedField = new List<T>();
        public void Add(T item) => repeatedField.Add(item);
    }

    public class ItemInventory { public List<ItemInstance> ItemClasses = new List<ItemInstance>(); }

    public class ItemInstance
    {
        public string ItemTag;
        public int Quantity, Durability, Padlock, Enchant, Exalt;
    }

    // Account.QuestInstance holds quest tags appended as text.
    public class QuestInstance
    {
        public string QuestTag;
        public override string ToString() => QuestTag;
    }

    public class QuestSchema
    {
        public string Tag;
        public List<ItemInstance> ItemRewards = new List<ItemInstance>();
    }

    public class ItemSchema { public string Tag; }

    // The service's quest and item tables.
    public static class ProtoMmo_Schema
    {
        public static class Quests_Schema { public static List<QuestSchema> _ScriptableQuests = new List<QuestSchema>(); }

        public static class Items_Schema
        {
            public static ItemSchema _ExtendedItemData;
            public static Dictionary<string, ItemSchema> _ScriptableItems = new Dictionary<string, ItemSchema>();
        }
    }
}
