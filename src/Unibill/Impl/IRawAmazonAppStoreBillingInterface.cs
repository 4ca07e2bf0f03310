/*
 * Raw Amazon Appstore calls: set up with the Amazon service, then fetch item data, buy, finish and
 * restore.
 */
namespace Unibill.Impl {
	public interface IRawAmazonAppStoreBillingInterface {
		void initialise(AmazonAppStoreBillingService amazon);
		void initiateItemDataRequest(string[] productIds);
		void initiatePurchaseRequest(string productId);
		void finishTransaction(string transactionId);
		void restoreTransactions();
	}
}
