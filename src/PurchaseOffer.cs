/*
 * One offer of the coin store.
 */
public class PurchaseOffer
{
    public PurchaseType PurchaseType;
    public string Title;
    public string Sku;
    public string Label;
    public string Id;
    public string Price;
    /// <summary>
    /// WhatUserPays starts as an empty string rather than null. The four-argument constructor
    /// leaves it that way, with CoinReward at 0 and Id and Price null.
    /// </summary>
    public string WhatUserPays = string.Empty;
    public int CoinReward;
    public int Index;

    public PurchaseOffer(PurchaseType type, string title, string sku, string label)
    {
        PurchaseType = type;
        Title = title;
        Sku = sku;
        Label = label;
    }

    /// <summary>
    /// Each longer constructor chains to the shorter one, so type, title, sku and label are
    /// assigned in one place. Id is set only by the seven-argument form.
    /// </summary>
    public PurchaseOffer(PurchaseType type, string title, string sku, string label, int coinReward, string whatUserPays)
        : this(type, title, sku, label)
    {
        CoinReward = coinReward;
        WhatUserPays = whatUserPays;
    }

    public PurchaseOffer(PurchaseType type, string title, string sku, string label, int coinReward, string id, string whatUserPays)
        : this(type, title, sku, label, coinReward, whatUserPays)
    {
        Id = id;
    }
}
