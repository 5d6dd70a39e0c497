// The tabs of the shopkeep window.
public enum ShopTab { Gear, Consumable, Trade, Buyback }
