/*
 * Plain data record for an inventory item, holding its type, display texts, asset URL and count,
 * all set by the constructor.
 */
using System;
using Baseball.DAO;

public class Item {

    public ItemType itemType;
    public String displayName;
    public String description;
    public String assetUrl;
    public int quantity;

    public Item(ItemType itemType, String displayName, String description, String assetUrl, int quantity)
    {
        this.itemType = itemType;
        this.displayName = displayName;
        this.description = description;
        this.assetUrl = assetUrl;
        this.quantity = quantity;
    }
}
