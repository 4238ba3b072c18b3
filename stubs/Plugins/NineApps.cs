// Stands in for the 9Apps payment SDK: product records, protocol keys, and a pay call that always answers unpaid.
using StandIn;

public class Product
{
	public string currencyId;
	public string extInfo;
	public string id;
	public string name;
	public string price;
}

public static class SDKUnityProtocolKeys
{
	public const string APP_NAME = "appName";
	public const string PRODUCT_ID = "productId";
}

public static class SDKUnityCore
{
	public static void pay(string payload) => Engine.Output("9apps: payment " + payload + " not paid");
}

public class SDKUnityCallbackListener : UnityEngine.MonoBehaviour
{
}
