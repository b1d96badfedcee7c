/// <summary>
/// One row of DB_ShopItem.
/// </summary>
public class ShopData
{
    public int ID;
    public ShopItemTap Tap;
    public string Info;
    public ShopItemType Item;
    public int ItemValue;
    public CostType CostType;
    public int Cost;
    public string Icon;
    public string Description;
}
