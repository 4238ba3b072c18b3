/*
 * Ads through the ad networks' plug-ins, and the theme's promo (image, text and address).
 */
using System.Collections.Generic;
using UnityEngine;

public class MarketingManager
{
    public enum MarketingAdType
    {
        Mobilecore
    }

    public Texture2D PromoImage;
    public string PromoText;

    private static MarketingManager instance;

    private string m_strPromoUrl;

    public static MarketingManager GetInstance()
    {
        if (instance == null)
            instance = new MarketingManager();
        return instance;
    }

    /// <summary>
    /// The constructor is private, so GetInstance is the only way to get one. The promo fields stay
    /// null unless the theme defines PromoUrl, and this is where the theme is first read if nothing
    /// has read it yet.
    /// </summary>
    private MarketingManager()
    {
        if (SkinManager.HasVar("PromoUrl"))
        {
            PromoImage = SkinManager.GetTexture("promo");
            PromoText = SkinManager.GetVar("PromoText");
            m_strPromoUrl = SkinManager.GetVar("PromoUrl");
        }
    }

    public bool IsOverlayShowing()
    {
        return Stickeez.IsShowing;
    }

    public void ShowOverlay()
    {
        Stickeez.ShowOverlay();
    }

    public void HideOverlay()
    {
        Stickeez.HideOverlay();
    }

    // Mobilecore is the only ad type there is.
    public void ShowInterstitial(Util.GenericCallback callback, List<MarketingAdType> adTypes)
    {
        // adTypes is not looked at. The callback runs as soon as the show call returns, whatever
        // that call does.
        Mobilecore.ShowInterstitial();

        if (callback != null)
            callback();
    }

    public bool ShowVungleInterstitial()
    {
        // Returns whatever the ad plug-in reports for its play request.
        return Vungle.PlayAd();
    }

    public void GoToPromo()
    {
        // m_strPromoUrl is null when the theme has no PromoUrl.
        Application.OpenURL(m_strPromoUrl);
    }
}
