/*
 * Receives push notifications, holds the latest one as pending popup state, and shows it once the
 * main screen is active; it also schedules a local reminder through an Android alarm plugin. Awake
 * registers HandleNotification with PushService. That static handler fills the singleton's fields,
 * and Update turns them into a popup whose button calls CompleteNotification to navigate and pay
 * coins. On LoadingComplete, SkinLoaded fetches the plugin and writes the icon file, and each
 * later scene load uses that plugin object to set the reminder.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationManager : MonoBehaviour, ISingletonManager {
	public string AppKey = "YOUR_PUSH_APP_KEY";
	public string AndroidKey = "YOUR_ANDROID_SENDER_ID";
	
	//resize this to manipulate what kinds of message types you have in the future
	public enum NotificationType {
		None,
		Info,
		Coins
	}
	
	/// <summary>
	/// Pending popup state, written by HandleNotification and consumed by Update and
	/// CompleteNotification.
	/// </summary>
	bool m_bShowPopup;
	int m_nCoinReward;
	string m_strTitle;
	string m_strMessage;
	string m_strDestination;
	string m_strImgL;
	string m_strImgR;
	NotificationType m_notificationType;
	
	/// <summary>
	/// Only SkinLoaded assigns these. It is skipped without a connection or the feature, and it
	/// swallows its exceptions; while m_alarmInstance is null, OnLevelWasLoaded does nothing.
	/// </summary>
	AndroidJavaObject m_alarmInstance;
	AndroidJavaObject m_context;
	bool m_bNotificationIconSet;
	
	private static NotificationManager instance = null;
	
	public static NotificationManager GetInstance() {
		return instance;
	}
	
	void Awake() {
		if(instance == null) {
			instance = this;
			DontDestroyOnLoad(this);
			PushService.Init(AppKey, AndroidKey, HandleNotification);
		} else {
			DestroyImmediate(this);
		}
	}

	public void OnReceive(MetaManager.ManagerMessage message)
	{
		if(message.MessageType == MetaManager.MessageType.LoadingComplete) {
			SkinLoaded();
		}
	}
	
	public void SkinLoaded() {
		if(ConnectionManager.HasConnection() && SkinManager.HasFeature("PUSHNOTIFICATIONS")) {
			try {
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
			m_context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"); 
            AndroidJavaClass alarmNotification = new AndroidJavaClass("com.example.googleplayplugin.Alarm"); 
			m_alarmInstance = alarmNotification.CallStatic<AndroidJavaObject>("GetInstance");
            // Clears any pending alarm before OnLevelWasLoaded sets a fresh one.
            m_alarmInstance.Call("CancelAlarm", m_context);
			
			Texture2D notificationIcon = SkinManager.GetTexture("notificationIcon");
			
			if(notificationIcon != null) {
				// Marks that the PNG file exists, so OnLevelWasLoaded passes its path instead of
				// an empty string.
				m_bNotificationIconSet = true;
				byte[] bytes = notificationIcon.EncodeToPNG();
				System.IO.File.WriteAllBytes(Application.persistentDataPath + "/notificationIcon.png", bytes);
			}
			} catch (System.Exception) {
			}
		}
	}
	
	public void OnLevelWasLoaded(int level) {
		if(SkinManager.HasFeature("PUSHNOTIFICATIONS")) {
			string strText = SkinManager.GetVar("NotificationMessage");
			string strTitle = SkinManager.GetVar("NotificationTitle");
			
			if(strText == null || strTitle == null || m_alarmInstance == null) return;
				
			// Runs on every scene load once the plugin is set. NotificationDelay defaults to 3600
			// when absent, and a non-numeric value makes int.Parse throw.
			m_alarmInstance.Call("SetAlarm", 
				 m_context, int.Parse(SkinManager.GetVar("NotificationDelay") ?? "3600"), strText, strTitle, 
				 (m_bNotificationIconSet) ? Application.persistentDataPath + "/notificationIcon.png" : string.Empty,
				 "com.norderex.sendtoapp." + SkinManager.GetVar("BundleIdentifier"));
		}
	}
	
	static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {	
        // Payloads without a type key are ignored entirely. Enum.Parse matches names such as Info
        // or Coins case-sensitively and throws ArgumentException on any other string.
        if(additionalData.ContainsKey("type")) {
            string strType = (string)additionalData["type"];
            NotificationType type = (NotificationType)System.Enum.Parse(typeof(NotificationType), strType);
            
            instance.m_strMessage = message;
            instance.m_notificationType = type;
            instance.m_bShowPopup = true;
            
            switch(type) {
            case NotificationType.Info:
                if(additionalData.ContainsKey("title")) {
                    instance.m_strTitle = (string)additionalData["title"];
                }

                if(additionalData.ContainsKey("message")) {
                    instance.m_strMessage = (string)additionalData["message"];
                }
                
                if(additionalData.ContainsKey("destination")) {
                    instance.m_strDestination = (string)additionalData["destination"];
                }
                
                if(additionalData.ContainsKey("imgleft")) {
                    instance.m_strImgL = (string)additionalData["imgleft"];
                }
                
                if(additionalData.ContainsKey("imgright")) {
                    instance.m_strImgR = (string)additionalData["imgright"];
                }
            break;
            
            case NotificationType.Coins:
                if(additionalData.ContainsKey("value")) {
                    instance.m_nCoinReward = int.Parse((string)additionalData["value"]);
                }
                // Coins reads its reward and then falls into Info, so it also picks up title,
                // message, destination and images.
                goto case NotificationType.Info;
                
            case NotificationType.None:
            default:
                // None clears the flag set above, so no popup appears.
                instance.m_bShowPopup = false;
            break;
            }
        }
	}
	
	public void Update()
	{
		// A notification that arrives while another screen is showing waits here until the main
		// screen is showing.
		if(m_bShowPopup && ScreenManager.GetInstance().GetScreenName() == "MainScreen") {
            switch(m_notificationType) {
            case NotificationType.Coins:
                PopupManager.Show(m_strTitle.NL(), new string[]{
                    string.Empty,
                    "$c|" + m_nCoinReward,
                    m_strMessage.NL()
                },
                new string[]{
                    "ACCEPT"
                },
                new PopupManager.PopupCallback[] {
                    CompleteNotification
                },
                0, PopupManager.PopupType.TEXT_AND_PRICE);
            break;
            
            case NotificationType.Info:
                // With no left image, the popup gets one image and IMAGE_AND_TEXT; otherwise it
                // gets both images and IMAGES_AND_TEXT.
                PopupManager.Show(m_strTitle.NL(), string.IsNullOrEmpty(m_strImgL) ? 
                    new string[]{
                        m_strImgR,
                        m_strMessage.NL()
                    } :
                    new string[]{
                        m_strImgL,
                        m_strImgR,
                        m_strMessage.NL()
                    },
                new string[]{
                    "GO_THERE"
                },
                new PopupManager.PopupCallback[] {
                    CompleteNotification
                },
                0, string.IsNullOrEmpty(m_strImgL) ? PopupManager.PopupType.IMAGE_AND_TEXT : PopupManager.PopupType.IMAGES_AND_TEXT);
            break;
            }
            
            // Resetting the flag makes each notification show once. Destination and reward stay
            // set for CompleteNotification.
            m_strMessage = string.Empty;
            m_strTitle = string.Empty;
            
            m_bShowPopup = false;
		}
	}
	
	private void CompleteNotification() {
		// Navigates at most once, then credits m_nCoinReward, which only a Coins payload sets, and
		// zeroes it.
		if(m_strDestination != null) {
			ScreenManager.GetInstance().Go(m_strDestination);
			m_strDestination = null;
		}
		
		UserManager.AddCoins(m_nCoinReward);
		m_nCoinReward = 0;
	}
	
	private static void DebugNotifications() {
		// Builds a sample Info payload and passes it through the same handler that PushService
		// calls.
		string strMessage = "TestTheme";
		Dictionary<string, object> dicVars = new Dictionary<string, object>();
		
		dicVars.Add("type", "Info");
		dicVars.Add("title", "New Theme!");
		dicVars.Add("message", "There's a new Halloween theme available in the Theme Store!!");
		dicVars.Add("destination", "ThemeCarousel");
		dicVars.Add("imgright", "THEM");
		
		NotificationManager.HandleNotification(strMessage, dicVars, true);
	}
}
