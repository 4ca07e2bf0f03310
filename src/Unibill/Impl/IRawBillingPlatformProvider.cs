/*
 * Supplies the raw per-store interfaces, plus a level load listener and an HTTP client built from
 * an IUtil.
 */
using Uniject;

namespace Unibill.Impl {
	public interface IRawBillingPlatformProvider {
		IRawGooglePlayInterface getGooglePlay();
		IRawAmazonAppStoreBillingInterface getAmazon();
		IStoreKitPlugin getStorekit();
		IRawSamsungAppsBillingService getSamsung();

		ILevelLoadListener getLevelLoadListener();

		IHTTPClient getHTTPClient(IUtil util);
	}
}
