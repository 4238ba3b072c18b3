/*
 * Lists the purchasable offers as carousel items, leaving out store purchases and offers that do
 * not apply to the player's current state, then shows the purchase overlay. During a new game the
 * back target becomes InfiniteLevel and the tool overlay is hidden.
 */
using UnityEngine;

public class CoinCarousel : BaseCarousel
{
    public override void Awake()
    {
        m_strLabel = "TXT_MENU_COINSTORE".L();
        if (UserManager.NewGame)
            m_strBackName = "InfiniteLevel";
        base.Awake();
    }

    public void Start()
    {
        // Checked once for the whole loop.
        bool hasConnection = ConnectionManager.HasConnection();
        foreach (PurchaseOffer offer in PurchaseManager.GetInstance().GetOffers())
        {
            if(offer.PurchaseType == PurchaseType.IAP_PURCHASE)
                continue;

            // The endless offer is dropped only in a new game that has no challenge data.
            if (offer.PurchaseType == PurchaseType.ENDLESS && UserManager.NewGame && MainLogic.ChallengeData == null)
                continue;

            // The invite offer needs a nonzero FB_CONNECT counter and a connection, while the
            // connect offer below appears only while that counter is not positive.
            if(offer.PurchaseType == PurchaseType.FACEBOOK_INVITE 
               && (AchievementManager.GetInstance().Get("FB_CONNECT") == 0 || !hasConnection))
               continue;

            if(offer.PurchaseType == PurchaseType.FACEBOOK_CONNECT 
               && AchievementManager.GetInstance().Get("FB_CONNECT") > 0)
               continue;

            if (offer != null)
                AddItem(offer.Label, offer);
        }
        OverlayManager.GetInstance().SetVisible(true, "PurchaseOverlay");
        if(UserManager.NewGame)
            OverlayManager.GetInstance().SetVisible(false, "ToolOverlay");
        base.Start();
    }
}
