/*
 * Raw Google Play calls; initialise takes the callback service, public key and product IDs before
 * any purchase.
 */
namespace Unibill.Impl {
	public interface IRawGooglePlayInterface {
		void initialise(GooglePlayBillingService callback, string publicKey, string[] productIds);
		void purchase(string json);
		void finishTransaction(string transactionId);
		void restoreTransactions();
	}
}
