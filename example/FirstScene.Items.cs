using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The items area's part of the first scene: the enchanter, the item storage and the vanity mirror windows, and the item page's, shop's, storage's and mirror's buttons.</summary>
public static partial class FirstScene
{
    static partial void Scene_Items()
    {
        // The enchanter's slot is empty until an item is put into it.
        SceneFill.Create("_EnchanterManager", typeof(EnchanterManager));
        SceneFill.Leave<EnchanterManager>(nameof(EnchanterManager._setItemData));
        // The storage window lists its stacks as copies of its entry prefab (their slots and owner
        // are set where they are placed); its tabs hold as many stacks as the window's pages have slots.
        var storage = SceneFill.Create("_ItemStorageManager", typeof(ItemStorageManager)).GetComponent<ItemStorageManager>();
        SceneFill.Leave<ItemListDataEntry>("_parentItemSlotUI", "_originItemSlotUI", "_parentOwner", "_parentInventory", "_raceArmors", "_inventorySlotsUI", "_storageSlotsUI");
        storage._storageEntryPrefab = SceneFill.Prefab("_storageEntry", typeof(ItemListDataEntry));
        (storage._storageSizes, storage._storageSizes_01, storage._storageSizes_02) = (new int[8], new int[7], new int[6]);
        SceneFill.Create("_VanityMirrorManager", typeof(VanityMirrorManager));
        // The item page's slots hold what is bound and dropped on them at run time; a storage tab's tooltip, the slot hovered.
        SceneFill.Leave<ItemSlotUI>(nameof(ItemSlotUI._childDataEntry), nameof(ItemSlotUI._examiner), nameof(ItemSlotUI._playerInventory));
        SceneFill.Leave<ItemStorageTab>(nameof(ItemStorageTab._itemSlotUI));
    }

    // The mirror's display model has no face: its expressions need the model's player, which nothing sets on it.
    static partial void Filled_Items()
    {
        // The quick item bar's eight slots (keys 1-8, F1-F8).
        var bar = SceneFill.Get<InGameUI>().GetComponent<QuickItemActionBarGUI>();
        bar._quickItemSlots = Enumerable.Range(1, 8).Select(i => Child(bar.gameObject, "_quickItemSlot " + i, typeof(QuickItemSlot)).GetComponent<QuickItemSlot>()).ToArray();
        // The item page's prompt window (holding the chosen item's buttons) and quantity prompt (its buttons) are windows of their own, closed.
        var page = SceneFill.Get<InGameUI>().GetComponentInChildren<ItemMenuCell>(true);
        page._itemPromptWindowElement = Child(page.gameObject, "_itemPromptWindow", typeof(MenuElement)).GetComponent<MenuElement>();
        page._itemCell_quantityPromptElement = Child(page.gameObject, "_quantityPrompt", typeof(MenuElement)).GetComponent<MenuElement>();
        Window(page._itemPromptWindowElement, page._equipButton, page._useButton, page._removeButton, page._transmogButton, page._dropButton, page._cancelButton);
        Window(page._itemCell_quantityPromptElement, page._applyQuantityButton, page._cancelQuantityButton, page._addQuantityButton, page._subQuantityButton);
        // It lists the held items as copies of its entry prefab, one per slot: 36 slots, the inventory's size (12 a tab),
        // each counting the player prefab's inventory.
        page._listDataObject_prefab = SceneFill.Prefab("_inventoryEntry", typeof(ItemListDataEntry));
        var slots = Child(page.gameObject, "_itemSlots");
        var inventory = SceneFill.Get<AtlyssNetworkManager>().playerPrefab.GetComponent<PlayerInventory>();
        page._itemSlots = Enumerable.Range(0, inventory._inventAmount).Select(i => Child(slots, "_itemSlot " + i, typeof(ItemSlotUI)).GetComponent<ItemSlotUI>()).ToArray();
        foreach (var slot in page._itemSlots) slot._playerInventory = inventory;
        // The storage window's slots, three pages of them (8, 7 and 6), which the page's entries are stored into.
        var storage = SceneFill.Get<ItemStorageManager>();
        storage._storageItemSlots = Enumerable.Range(0, 21).Select(i => Child(storage._slotContainer.gameObject, "_storageSlot " + i, typeof(ItemSlotUI)).GetComponent<ItemSlotUI>()).ToArray();
        foreach (var slot in storage._storageItemSlots) (slot._playerInventory, slot._isStorageSlot) = (inventory, true);
        // One colour per item rarity (ItemRarity: common, uncommon, rare, exotic, unique, legendary).
        SceneFill.Get<InGameUI>()._itemRarityColors = new[] { Color.white, Color.green, Color.blue, Color.magenta, Color.yellow, Color.red };
        // The prompt window's quantity button opens the quantity prompt; the button by the currency counter drops the typed amount of coins.
        JoinedButton(page._itemPromptWindowElement.gameObject, "_quantityButton", page.Enable_QuantityPrompt);
        JoinedButton(page.gameObject, "_dropCurrencyButton", page.PromptCmd_DropCurrency);
        // The shop's tab buttons list its gear, consumables, trade goods and buyback.
        var shop = SceneFill.Get<ShopkeepManager>();
        Button ShopButton(string name) => Private<Button>(shop, name);
        ShopButton("_gearTabButton").onClick.AddListener(shop.SetTab_Gear);
        ShopButton("_consumableTabButton").onClick.AddListener(shop.SetTab_Consumable);
        ShopButton("_tradeTabButton").onClick.AddListener(shop.SetTab_Trade);
        ShopButton("_buybackButton").onClick.AddListener(shop.SetTab_Buyback);
        // Its purchase button buys the chosen listing.
        ShopButton("_purchaseButton").onClick.AddListener(shop.Purchase_SelectedItem);
        // The shop window, closed, holds its tab and reroll buttons and its purchase and sell prompts, each closed holding its three buttons.
        var purchasePrompt = Private<MenuElement>(shop, "_promptWindowElement");
        Window(purchasePrompt, ShopButton("_purchaseButton"), ShopButton("_purchaseQuantityButton"), ShopButton("_cancelPromptButton"));
        Window(shop._sellPromptWindowElement, ShopButton("_sellQuantityOneButton"), ShopButton("_sellQuantityButton"), ShopButton("_cancelSellPromptButton"));
        Window(shop._shopKeepWindowElement, ShopButton("_gearTabButton"), ShopButton("_consumableTabButton"), ShopButton("_tradeTabButton"), ShopButton("_buybackButton"),
            ShopButton("_rerollGambleButton"), purchasePrompt, shop._sellPromptWindowElement);
        // The enchanter window, closed, holds its enchant, stone and clear buttons.
        var enchanter = SceneFill.Get<EnchanterManager>();
        Window(enchanter._enchanterMenuElement, enchanter._enchantItemButton, enchanter._applyMightStoneButton, enchanter._applyAgilityStoneButton, enchanter._applyFluxStoneButton, enchanter._clearEnchantButton);
        // The item page's tabs (gear, consumables, trade goods); the storage window's item tabs and its three pages.
        page._inventoryTabButtons = new[] { ItemType.Gear, ItemType.Consumable, ItemType.Trade }.Select(t => JoinedButton(page.gameObject, "_inventoryTab " + t, () => page.Init_InventoryTab((int)t))).ToArray();
        storage._gearTabButton.onClick.AddListener(storage.SetTab_Gear);
        storage._consumableTabButton.onClick.AddListener(storage.SetTab_Consumable);
        storage._tradeItemTabButton.onClick.AddListener(storage.SetTab_Trade);
        storage._storageTabButton_00.onClick.AddListener(storage.SetStorageTab_00);
        storage._storageTabButton_01.onClick.AddListener(storage.SetStorageTab_01);
        storage._storageTabButton_02.onClick.AddListener(storage.SetStorageTab_02);
        // The storage window, closed, holds its item and storage tabs and its take, store and cancel buttons.
        Window(storage._storageWindowElement, storage._gearTabButton, storage._consumableTabButton, storage._tradeItemTabButton, storage._storageTabButton_00,
            storage._storageTabButton_01, storage._storageTabButton_02, storage._takeItemButton, storage._storeItemButton, storage._cancelButton);
        // The gear and consumables tab groups each hold the tab's tooltip.
        foreach (var group in new[] { storage._gearTabGroup, storage._consumableTabGroup }) { group.gameObject.AddComponent<ItemStorageTab>(); SceneFill.FillObject(group.gameObject); }
        var mirror = SceneFill.Get<VanityMirrorManager>();
        foreach (var model in mirror.GetComponentsInChildren<PlayerRaceModel>(true)) model._faceMesh = null;
        // The vanity mirror's window holds its apply button, which sends the new look, its close button, which closes it, and
        // its ear and mouth selectors, each with a button per part (three of each), shown as the scene shows them.
        Window(mirror._menuElement, mirror._applyAppearanceButton, JoinedButton(mirror.gameObject, "_closeButton", mirror.Close_VanityMirror), mirror._earSelectorObj.transform, mirror._mouthSelectorObj.transform);
        mirror._applyAppearanceButton.onClick.AddListener(mirror.Send_NewCharacterAppearance);
        for (int i = 0; i < 3; i++)
        {
            int part = i;
            JoinedButton(mirror._earSelectorObj, "Ear " + i, () => mirror.Apply_EarValue(part));
            JoinedButton(mirror._mouthSelectorObj, "Mouth " + i, () => mirror.Apply_MouthValue(part));
        }
        mirror._earSelectorObj.SetActive(true);
        mirror._mouthSelectorObj.SetActive(true);
    }

    // The weapon quick swap (its key asks the player's combat to swap) sits on the player.
    static partial void Player_Items(GameObject player) => player.AddComponent<QuickSwapWeaponGUI>();
}
