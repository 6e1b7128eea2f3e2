// Test hook for the Unity IAP stand-in (not part of Unity IAP): only a test's own call approves a purchase.
namespace UnityEngine.Purchasing
{
	public static class StoreTest
	{
		// Delivers the purchase of a product of the initialised store to its listener's ProcessPurchase,
		// as the store would after a payment.
		public static PurchaseProcessingResult Approve(string productId)
		{
			if (UnityPurchasing.listener == null)
				throw new System.InvalidOperationException("the store is not initialised");
			Product product = UnityPurchasing.controller.products.WithID(productId);
			if (product == null)
				throw new System.ArgumentException("no such product: " + productId);
			return UnityPurchasing.listener.ProcessPurchase(new PurchaseEventArgs(product));
		}
	}
}
