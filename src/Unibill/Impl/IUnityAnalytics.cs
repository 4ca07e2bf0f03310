/*
 * Reports one completed purchase with its price, currency, receipt and signature.
 */
namespace Unibill.Impl {
	public interface IUnityAnalytics {
		void Transaction(string productId, decimal price, string currency, string receipt, string signature);
	}
}
