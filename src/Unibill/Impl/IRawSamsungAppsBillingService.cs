/*
 * Raw Samsung Apps calls: initialise, request the product list as JSON, purchase and restore.
 */
namespace Unibill.Impl {
	public interface IRawSamsungAppsBillingService {
		void initialise(SamsungAppsBillingService samsung);
		void getProductList(string json);
		void initiatePurchaseRequest(string productId);
		void restoreTransactions();
	}
}
