/*
 * Fills one store card from a PurchaseOffer, choosing title, description, price text and icon by
 * purchase type. It also places a coin sprite just left of the coin-reward number on the button.
 * Coin purchases use the offer's own text unlocalised and pick an icon by SKU, while endless and
 * invite offers replace the reward number with a caption. Selecting the card hands the offer to
 * PurchaseManager to begin the purchase.
 */
using UnityEngine;

public class CoinCarouselItem : CarouselItem
{
    public TextMesh Title;
    public TextMesh Description;
    public TextMesh WhatUserPays;
    public GameObject ButtonIcon;
    public GameObject OfferIcon;
    public GameObject ButtonCoins;
    public GameObject Ribbon;
    private PurchaseOffer m_offer;
    private int DESCRIPTION_LENGTH_THRESHOLD = 32;
    public override void Init(object data)
    {
        base.Init(data);

        // Static, so turning it on here affects every carousel item, not only this one.
        CarouselItem.AnimateShine = true;
        m_offer = (PurchaseOffer)data;
        Title.text = m_offer.Title.L();
        Description.text = m_offer.Label.L();
        WhatUserPays.text = m_offer.WhatUserPays.L();

        Ribbon.GetComponent<SpriteRenderer>().color = new Color(1f, 0.3f, 0.3f);

        Sprite coinIcon = ButtonCoins.GetComponent<SpriteRenderer>().sprite;
        // Rebuilds the button's coin sprite from the medium coin texture, reusing the old sprite's
        // rectangle and a centred pivot.
        coinIcon = Sprite.Create(PurchaseManager.GetInstance().GetCoinTexture(CoinSize.Medium), coinIcon.rect, 0.5f*Vector2.one);
        ButtonCoins.GetComponent<SpriteRenderer>().sprite = coinIcon;
        // Half the coin's rendered width, used below either to place the coin or to shift the
        // text.
        float coinEnclosingWidth = ButtonCoins.GetComponent<SpriteRenderer>().bounds.size.x * 0.5f;
        bool bTextVisible = true;

        switch (m_offer.PurchaseType)
        {
            case PurchaseType.FACEBOOK_CONNECT:
                ButtonIcon.transform.localPosition += new Vector3(0, 0, -4);
                OfferIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("purchase/connect");
                break;

            case PurchaseType.FACEBOOK_INVITE:
                ButtonIcon.transform.localPosition += new Vector3(0, 0, -4);
                OfferIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("purchase/invite");
                bTextVisible = false;
                Text.text = "TXT_FB_ASK".L();
                break;

            case PurchaseType.VIDEO_ADCOLONY:
                AdColony.Configure("2.0",
                                   "YOUR_ADCOLONY_APP_ID",
                                   new string[] { m_offer.Id });
                OfferIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("purchase/video");
                break;

            case PurchaseType.COIN_PURCHASE:
                // Store offers carry already formatted text, so the localised values set above are
                // replaced.
                Title.text = m_offer.Title;
                Description.text = m_offer.Label;
                Description.text = SplitLine(Description.text, DESCRIPTION_LENGTH_THRESHOLD);
                WhatUserPays.text = m_offer.Price;
                // An unlisted SKU keeps whatever icon the card already had.
                switch (m_offer.Sku)
                {
                    case "scroller.coinpacka":
                        OfferIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("purchase/coin_few");
                        break;
                    case "scroller.coinpackb":
                        OfferIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("purchase/coin_some");
                        break;
                    case "scroller.coinpackc":
                        OfferIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("purchase/coin_more");
                        break;
                    case "scroller.coinpackd":
                        OfferIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("purchase/coin_overload");
                        break;
                }
                break;
            case PurchaseType.ENDLESS:
                bTextVisible = false;
                Title.text = "TXT_ENDLESS".L();
                Description.text = SplitLine("TXT_ENDLESS_DESCRIPTION".L(), DESCRIPTION_LENGTH_THRESHOLD);
                WhatUserPays.text = "TXT_JUSTPLAY".L();
                Text.text = "PLAY".L();
                OfferIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("purchase/endless");
                break;
            default:
                OfferIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("purchase/coin");
                break;
        }

        // Coin position is the text centre minus half the text width minus half the coin width,
        // raised 0.05. For example, half widths of 0.3 and 0.2 put the coin 0.5 left of the text
        // centre, so the two just touch.
        if (bTextVisible)
        {
            Text.text = string.Empty + m_offer.CoinReward;
            float textWidth = Text.renderer.bounds.size.x * 0.5f;
            ButtonCoins.transform.position = Text.transform.position + new Vector3(-textWidth - coinEnclosingWidth, 0.05f, 0f);
        }
        else
        {
            // Without a reward number the coin stays where it was, and the caption moves left by a
            // quarter of the coin's width.
            Text.transform.position += new Vector3(-coinEnclosingWidth * 0.5f, 0f, 0f);
        }

        // Cuts the title at the first '(' so "500 Coins (Store)" becomes "500 Coins " with its
        // trailing space; a title starting with '(' is left whole.
        int paranIndex = Title.text.IndexOf('(');
        if (paranIndex > 0)
            Title.text = Title.text.Substring(0, Title.text.IndexOf('('));
    }

    public override void Select()
    {
        base.Select();
        PurchaseManager.GetInstance().InitPurchase(m_offer);
    }
}
