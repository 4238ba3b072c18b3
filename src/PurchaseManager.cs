/*
 * Builds the catalogue of coin packs and other offers, starts purchases for each offer kind, and
 * credits coins when a store reports a completed purchase. When offline, Start fills the catalogue
 * directly; otherwise it hands InitPurchaseOffers and CompletePurchaseOffer to SmartIAP's Init.
 * Static PURCHASE_OFFERS is the template. InitPurchaseOffers copies store price and text onto it
 * and keys the entries by SKU in m_arrOffers, which GetOffers, CompletePurchaseOffer and
 * RefreshVars all use. Init9AppsOffers adds a separate set keyed by skin-defined product ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseManager : MonoBehaviour, ISingletonManager {
	public const string ADCOLONY_APPID = "YOUR_ADCOLONY_APP_ID";
	public const string ADCOLONY_APPVER = "2.0";
	public const string ADCOLONY_ZONEID = "YOUR_ADCOLONY_ZONE_ID";
	
	public const string SKU_A_COINPACK = "scroller.coinpacka";
	public const string SKU_B_COINPACK = "scroller.coinpackb";
	public const string SKU_C_COINPACK = "scroller.coinpackc";
	public const string SKU_D_COINPACK = "scroller.coinpackd";
	public const string DEBUG_COINPACK = "scroller.debugpack";
	public const string WEB_COINPACK = "scroller.webpack";
	public const string SKU_FB_CONNECT = "scroller.fbconnect";
	public const string SKU_FB_INVITE = "scroller.fbinvite";
	public const string SKU_AD_ADCOLONY = "scroller.adcolony";

	public Texture2D s_texSmallCoin;
	public Texture2D s_texMediumCoin;
	public Texture2D s_texLargeCoin;
	
	/// <summary>
	/// Indexed by coin-pack position; the four COIN_PURCHASE entries in PURCHASE_OFFERS read only
	/// indices 0 to 3.
	/// </summary>
	private static int[] COIN_REWARD = new int[]{5000, 15000, 30000, 90000, 99999, 100};
	
	private static PurchaseManager instance = null;
	
	public static Dictionary<string, string> OFFER_SPRITES = new Dictionary<string, string> {
		{ SKU_A_COINPACK, "purchase/coin_few" },
		{ SKU_B_COINPACK, "purchase/coin_some" },
		{ SKU_C_COINPACK, "purchase/coin_more" },
		{ SKU_D_COINPACK, "purchase/coin_overload" },
		{ DEBUG_COINPACK, "purchase/extras" },
		{ WEB_COINPACK, "purchase/extras" }
	};
	
	/// <summary>
	/// Array order matters: each coin pack's position among the COIN_PURCHASE entries picks its
	/// COINPACK_REWARD var and default reward. These objects are static and are changed in place by
	/// InitPurchaseOffers.
	/// </summary>
	private static PurchaseOffer[] PURCHASE_OFFERS = new PurchaseOffer[]{		
		new PurchaseOffer(PurchaseType.FACEBOOK_CONNECT, "TXT_PURCHASE_FBCOINS", SKU_FB_CONNECT, "TXT_PURCHASE_FBCOINS_DESCRIPTION", 3000			, "TXT_FB_CONNECTCALLOUT"),
		new PurchaseOffer(PurchaseType.VIDEO_ADCOLONY, "TXT_PURCHASE_VIDEO" , SKU_AD_ADCOLONY, "TXT_PURCHASE_VIDEO_DESCRIPTION", ConstantManager.VIDEO_AD_REWARD, ADCOLONY_ZONEID, "TXT_AD_WATCH"),
		new PurchaseOffer(PurchaseType.FACEBOOK_INVITE, "TXT_PURCHASE_FBINVITE" , SKU_FB_INVITE, "TXT_PURCHASE_FBINVITE_DESCRIPTION", 10, "TXT_FB_INVITECALLOUT"),
		new PurchaseOffer(PurchaseType.COIN_PURCHASE, "Beginner Pack", SKU_A_COINPACK, "A small coin pack to keep you going.", COIN_REWARD[0], "price"),
		new PurchaseOffer(PurchaseType.COIN_PURCHASE, "Standard Pack", SKU_B_COINPACK, "More coins, more fun.", COIN_REWARD[1], "price"),
		new PurchaseOffer(PurchaseType.COIN_PURCHASE, "Ultimate Pack", SKU_C_COINPACK, "Play for ages with our Ultimate Pack!", COIN_REWARD[2], "price"),
		new PurchaseOffer(PurchaseType.COIN_PURCHASE, "Super Pack", SKU_D_COINPACK, "Super Pack. The best of the best.", COIN_REWARD[3], "price"),
	};

	public static PurchaseManager GetInstance() {
		return instance;
	}

	private Texture2D[] m_arrCoinTextures;
	private Dictionary<string, PurchaseOffer> m_arrOffers;
	
	private bool m_bCustomOffersAdded = false;
	
	void Awake() {
		if(instance == null) {
			instance = this;
			DontDestroyOnLoad(this);
		} else {
			DestroyImmediate(this);
		}
		
		// Order matches GetCoinTexture, which casts CoinSize to an index into these three entries.
		m_arrCoinTextures = new Texture2D[]{
			s_texSmallCoin,
			s_texMediumCoin,
			s_texLargeCoin
		};
	}

	void Start() {
		if(!ConnectionManager.HasConnection()) {
			InitPurchaseOffers();
		}
		else {
			SmartIAP.Instance().Init(InitPurchaseOffers, CompletePurchaseOffer);
		}
	}
	
	public void Init9AppsOffers() {
		List<Product> listProducts = new List<Product>();
		
		foreach(PurchaseOffer offer in PURCHASE_OFFERS) {
			if(offer.PurchaseType == PurchaseType.COIN_PURCHASE) {
				Product product = new Product();
				product.currencyId = string.Empty;
				product.extInfo = offer.Label;
				// The product id comes from a skin var named by the SKU; offers whose var returns
				// null are built but not stored.
				product.id = SkinManager.GetVar(offer.Sku);
				product.name = offer.Title;
				product.price = string.Empty;
				listProducts.Add(product);
			}
		}
		
		// m_bCustomOffersAdded lets this run only once. Dictionary.Add throws if two products
		// share an id or an id is already in the catalogue.
		if(listProducts.Count > 0 && !m_bCustomOffersAdded) {
			if(m_arrOffers == null) {
				m_arrOffers = new Dictionary<string, PurchaseOffer>();
			}
			int nPackIndex = 0;
			foreach(Product info in listProducts) {
				PurchaseOffer newOffer = new PurchaseOffer(PurchaseType.IAP_9APP, info.name, info.id, string.Empty);
				newOffer.Price = info.price + " " + info.currencyId;
				newOffer.Title = info.name;
				newOffer.Label = info.extInfo;
				newOffer.Sku = info.id;
				newOffer.Index = nPackIndex;
				// nPackIndex advances only while it is within COIN_REWARD, so packs one to four
				// get 5000, 15000, 30000 and 90000.
				if(nPackIndex < COIN_REWARD.Length) {
					newOffer.CoinReward = COIN_REWARD[nPackIndex++];
				}
				if(info.id != null) {
					m_arrOffers.Add(info.id, newOffer);
				}
			}
			
			m_bCustomOffersAdded = true;
		}
	}
	
	private bool m_bAddSocialPurchase = true;
	
	public void InitPurchaseOffers() {
		if(m_arrOffers == null) {
			m_arrOffers = new Dictionary<string, PurchaseOffer>();
		}
		
		int nPackIndex = 0;
		
		foreach(PurchaseOffer offer in PURCHASE_OFFERS) {
			// Once RefreshVars clears m_bAddSocialPurchase, the Facebook offers are skipped on
			// later calls.
			if(!m_bAddSocialPurchase) {
				if(offer.PurchaseType == PurchaseType.FACEBOOK_CONNECT || offer.PurchaseType == PurchaseType.FACEBOOK_INVITE) {
					continue;
				}
			}
			if(offer.PurchaseType == PurchaseType.COIN_PURCHASE) {				
				// The null-coalescing operator binds looser than +, so a missing var yields the
				// default as text: pack 0 with no COINPACK_REWARD0 parses "5000". A non-numeric
				// var throws FormatException.
				offer.CoinReward = int.Parse(SkinManager.GetVar("COINPACK_REWARD" + nPackIndex) ?? string.Empty + COIN_REWARD[nPackIndex]);
				nPackIndex++;

				SmartIAPItem info = SmartIAP.Instance().GetItemInfo(offer.Sku);
				
				// A coin pack the store does not describe is left out of the catalogue, although
				// its reward was already set.
				if(info == null) continue;
				
				offer.Price = info.formattedPrice;
				offer.Title = info.title;
				offer.Label = info.description;
			}
			
			// The key check lets repeated calls pass without Add throwing on a SKU already
			// present.
			if(!m_arrOffers.ContainsKey(offer.Sku)) {
				m_arrOffers.Add(offer.Sku, offer);
			}
		}
	}
	
	public PurchaseOffer[] GetOffers() {
		PurchaseOffer[] arrOutput = new PurchaseOffer[m_arrOffers.Values.Count];
		
		m_arrOffers.Values.CopyTo(arrOutput, 0);
		
		return arrOutput;
	}
	
	public void CompletePurchaseOffer(string sku) {
		// Unknown SKUs and the Facebook offers credit nothing here. The other three kinds add the
		// offer's reward and then call UserManager.PublishCoins.
		if(m_arrOffers.ContainsKey(sku)) {
			PurchaseOffer offer = m_arrOffers[sku];
			
			switch(offer.PurchaseType) {
			case PurchaseType.VIDEO_ADCOLONY:
			case PurchaseType.COIN_PURCHASE:
			case PurchaseType.IAP_9APP:
				UserManager.AddCoins(offer.CoinReward);
				UserManager.PublishCoins(this);
			break;
			}
		}
	}
	
	public void InitPurchase(PurchaseOffer offer) {
		switch(offer.PurchaseType) {
		case PurchaseType.IAP_9APP:
			string app = SkinManager.GetVar("AppName");
			Dictionary<string, string> intents = new Dictionary<string, string>();
			intents.Add(SDKUnityProtocolKeys.APP_NAME, app);
			intents.Add(SDKUnityProtocolKeys.PRODUCT_ID, offer.Sku);
			string strPayload = MiniJSON.Json.Serialize(intents);
			SDKUnityCore.pay(strPayload);
		break;
		
		case PurchaseType.IAP_PURCHASE:
		case PurchaseType.COIN_PURCHASE: 
			if(ConnectionManager.CheckConnectionWithPopup()) {
				SmartIAP.Instance().Purchase(offer.Sku, offer.CoinReward.ToString());
			}
		break;
		
		case PurchaseType.FACEBOOK_INVITE:
			if(ConnectionManager.CheckConnectionWithPopup()) {
				FacebookManager.GetInstance().InviteFriends();
			}
		break;
		
		case PurchaseType.FACEBOOK_CONNECT:
			if(ConnectionManager.CheckConnectionWithPopup()) {
				FacebookManager.GetInstance().CallFBLogin();
			}
		break;
		
		case PurchaseType.VIDEO_ADCOLONY:
			if(SkinManager.HasFeature("ADCOLONY")) {
				// Coins are credited right after the show call returns, with no completion
				// callback in between.
				if(AdColony.IsV4VCAvailable(offer.Id)) {
					AdColony.ShowV4VC(false, offer.Id);
					
					UserManager.AddCoins(offer.CoinReward);
				} else {
					PopupManager.Show("TXT_SORRY", "TXT_POPUP_NOVIDEOAD", "OK", null);
				}
			} else if(SkinManager.HasFeature("VUNGLE")) {
				if(MarketingManager.GetInstance().ShowVungleInterstitial()) {
					UserManager.AddCoins(offer.CoinReward);
				} else {
					PopupManager.Show("TXT_SORRY", "TXT_POPUP_NOVIDEOAD", "OK", null);
				}
			}
		break;
			
		case PurchaseType.ENDLESS:
			// When UserManager.NewGame is true, the forfeit popup's OK button starts endless play
			// and CANCEL has no callback; otherwise endless play starts at once.
			if(UserManager.NewGame) {
				PopupManager.Show("TXT_TITLE_FORFEIT", new object[]{
					PopupManager.IconType.ForfeitLeftIcon,
					PopupManager.IconType.ForfeitRightIcon,
					"TXT_FORFEIT"
				}, 
				new string[] {
					"CANCEL", "OK"
				}, 
				new PopupManager.PopupCallback[] {
					null,
					PlayEndless
				}, 0, PopupManager.PopupType.IMAGES_AND_TEXT);
			} else {
				PlayEndless();
			}
			
		break;
		}
		
		// Tracking runs for every offer kind, including ones the switch does not handle.
		TrackingManager.GetInstance().Track(TrackingManager.TrackingType.Purchase, new string[]{"Init", offer.Sku});
	}
	
	private void PlayEndless() {
		MainLogic.ChallengeData = null;
		ScreenManager.GetInstance().Go("InfiniteLevel");
	}
	
	public Texture2D GetCoinTexture(CoinSize size) {
		return m_arrCoinTextures[(int)size];
	}
	
	/// <summary>
	/// A missing DRAW_SOCIAL_BUTTONS var counts as false, and a value bool.Parse cannot read throws
	/// FormatException. Removing from the catalogue covers offers added before this ran, and the
	/// flag covers later InitPurchaseOffers calls.
	/// </summary>
	public void RefreshVars() {
		//ensure backwards compat
		if(!SkinManager.HasVar("DRAW_SOCIAL_BUTTONS") || !bool.Parse(SkinManager.GetVar("DRAW_SOCIAL_BUTTONS"))) {
			m_bAddSocialPurchase = false;
			if(m_arrOffers != null) {		
				m_arrOffers.Remove(SKU_FB_CONNECT);
				m_arrOffers.Remove(SKU_FB_INVITE);
			}
		}
	}
	
	public void OnLevelWasLoaded(int level) {
		if(SkinManager.HasFeature("9APPS")) {
			// Adds the 9Apps callback listener to each scene's main camera, at most once per
			// camera.
			if(Camera.main.GetComponent<SDKUnityCallbackListener>() == null) {
				Camera.main.gameObject.AddComponent<SDKUnityCallbackListener>();
			}
		}
	}
	
	public void OnReceive(MetaManager.ManagerMessage message) {
		if(message.MessageType == MetaManager.MessageType.LoadingComplete) {
			RefreshVars();
		}
	}
}
