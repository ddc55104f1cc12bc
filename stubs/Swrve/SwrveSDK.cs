// Stands in for the Swrve SDK (namespace Swrve): the SDK object that SwrveComponent holds, its resource manager and
// the push listener interface. It records what the game reports, in public lists tests read, and serves the user
// resources from a settings file: JSON, resource id -> attribute -> value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Swrve.Messaging;

namespace Swrve
{
	/// <summary>
	/// Init sets Initialised and, if a resources file exists, parses it with LitJson into resources
	/// keyed by id, storing each attribute value's ToString text. Each report call only appends its
	/// arguments to its list. GetResource gives null before any load or for an unknown id.
	/// GetAttribute converts the stored text with Convert.ChangeType under the invariant culture,
	/// and returns the default only when the attribute is absent.
	/// </summary>
	public interface ISwrvePushNotificationListener
	{
		void OnNotificationReceived(Dictionary<string, object> notificationJson);
		void OnOpenedFromPushNotification(Dictionary<string, object> notificationJson);
	}

	public class SwrveSDK
	{
		/// <summary>
		/// The user resources file; when unset, the SWRVE_RESOURCES_FILE environment variable names it. Without a file
		/// the resources never arrive.
		/// </summary>
		public static string ResourcesFile;

		public ISwrvePushNotificationListener PushNotificationListener;
		public ISwrveCustomButtonListener GlobalCustomButtonListener;
		public readonly ResourceManager ResourceManager = new ResourceManager();
		public bool Initialised { get; private set; }

		public readonly List<(string name, Dictionary<string, string> payload)> NamedEvents = new List<(string, Dictionary<string, string>)>();
		public readonly List<(string item, string currency, int cost, int quantity)> Purchases = new List<(string, string, int, int)>();
		public readonly List<(string currency, double amount)> CurrenciesGiven = new List<(string, double)>();
		public readonly List<(string productId, double price, string currency, Dictionary<string, Dictionary<string, string>> rewards, string purchaseData, string dataSignature)> IapPurchases = new List<(string, double, string, Dictionary<string, Dictionary<string, string>>, string, string)>();
		public readonly List<Dictionary<string, string>> UserUpdates = new List<Dictionary<string, string>>();

		public void Init()
		{
			Initialised = true;
			string path = ResourcesFile ?? Environment.GetEnvironmentVariable("SWRVE_RESOURCES_FILE");
			if (!String.IsNullOrEmpty(path) && File.Exists(path))
			{
				ResourceManager.UserResources = ResourceManager.Parse(File.ReadAllText(path));
			}
		}

		public void NamedEvent(string name, Dictionary<string, string> payload = null)
		{
			NamedEvents.Add((name, payload));
		}

		public void Purchase(string item, string currency, int cost, int quantity)
		{
			Purchases.Add((item, currency, cost, quantity));
		}

		public void CurrencyGiven(string givenCurrency, double amount)
		{
			CurrenciesGiven.Add((givenCurrency, amount));
		}

		public void IapGooglePlay(string productId, double productPrice, string currency, Dictionary<string, Dictionary<string, string>> rewards, string purchaseData, string dataSignature)
		{
			IapPurchases.Add((productId, productPrice, currency, rewards, purchaseData, dataSignature));
		}

		public void UserUpdate(Dictionary<string, string> attributes)
		{
			UserUpdates.Add(attributes);
		}
	}

	public class ResourceManager
	{
		public Dictionary<string, SwrveResource> UserResources;

		public SwrveResource GetResource(string resourceId)
		{
			SwrveResource resource;
			return UserResources != null && UserResources.TryGetValue(resourceId, out resource) ? resource : null;
		}

		internal static Dictionary<string, SwrveResource> Parse(string json)
		{
			Dictionary<string, SwrveResource> resources = new Dictionary<string, SwrveResource>();
			global::LitJson.JsonData root = global::LitJson.JsonMapper.ToObject(json);
			foreach (string id in root.Keys)
			{
				SwrveResource resource = new SwrveResource();
				foreach (string name in root[id].Keys)
				{
					resource.Attributes[name] = root[id][name].ToString();
				}
				resources[id] = resource;
			}
			return resources;
		}

		public class SwrveResource
		{
			public readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();

			public T GetAttribute<T>(string attributeName, T defaultValue)
			{
				string value;
				if (Attributes.TryGetValue(attributeName, out value))
				{
					return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
				}
				return defaultValue;
			}
		}
	}
}
