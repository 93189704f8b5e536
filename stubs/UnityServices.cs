// Stand-in for Unity Ads / Unity Analytics / Unity IAP (UnityEngine.Advertisements, UnityEngine.Analytics,
// UnityEngine.Purchasing), reduced to what the game's wrappers call. Plain stand-ins:
// ads: once initialized a rewarded video is always ready and reports Finished (watched to the end);
// analytics: each custom event is written to standard error;
// IAP: the store lists the game's in-app products from its table tables/ref_inapp_list (product_id, and the store's
// side: type and localized price) and answers every purchase unpaid (failed); a restore gives back the paid
// non-consumables. Only a test's own call makes it pay: UnityPurchasing.pay_next_purchase = true (nothing in src/ or host/ sets it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace UnityEngine.Advertisements
{
	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId) { isInitialized = true; }

		public static bool IsReady(string placementId) { return isInitialized; }

		public static void Show(string placementId, ShowOptions options)
		{
			if (options != null && options.resultCallback != null)
				options.resultCallback(isInitialized ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = eventData == null ? "" : string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value));
			Console.Error.WriteLine("[Analytics] " + customEventName + " {" + data + "}");
		}
	}
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }

	public enum PurchaseFailureReason { PaymentDeclined, ProductUnavailable, PurchasingUnavailable }

	public class Product
	{
		public Product(string id, ProductType type, string localizedPriceString)
		{
			this.id = id;
			this.type = type;
			this.localizedPriceString = localizedPriceString;
		}

		public string id { get; private set; }
		public ProductType type { get; private set; }
		public string localizedPriceString { get; private set; }
		public string receipt { get; internal set; }
	}

	public interface IStoreListener
	{
		void OnInitialized(Product[] products);
		void ProcessPurchase(Product product);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public static class UnityPurchasing
	{
		static Product[] products;
		// Non-consumables this account has paid for (what a restore gives back).
		static readonly List<Product> owned = new List<Product>();
		static IStoreListener listener;
		static int order_count;

		// Tests only: the next purchase is paid.
		public static bool pay_next_purchase;

		public static void Initialize(IStoreListener store_listener, IEnumerable<string> product_ids)
		{
			listener = store_listener;
			products = JsonNode.Parse(Resources.Load<TextAsset>("tables/ref_inapp_list").text).AsArray()
				.Select(r => new Product((string)r["product_id"], Enum.Parse<ProductType>((string)r["type"]), (string)r["price"]))
				.Where(p => product_ids.Contains(p.id)).ToArray();
			listener.OnInitialized(products);
		}

		public static void InitiatePurchase(string product_id)
		{
			if (listener == null)
				return;
			Product product = products.FirstOrDefault(p => p.id == product_id);
			if (product == null)
			{
				listener.OnPurchaseFailed(new Product(product_id, ProductType.Consumable, null), PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (!pay_next_purchase)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			pay_next_purchase = false;
			product.receipt = "stand-in-order-" + (++order_count) + ":" + product_id;
			if (product.type == ProductType.NonConsumable && !owned.Contains(product))
				owned.Add(product);
			listener.ProcessPurchase(product);
		}

		public static void RestoreTransactions(Action<bool> callback)
		{
			if (listener != null)
				foreach (Product product in owned.ToArray())
					listener.ProcessPurchase(product);
			if (callback != null)
				callback(owned.Count > 0);
		}
	}
}
