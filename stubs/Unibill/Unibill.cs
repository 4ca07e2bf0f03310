// Stand-in for the Unibill billing library: the types its interfaces name, as plain declarations.
// Billing is not rebuilt; nothing calls these.
namespace Unibill.Impl
{
	public class PurchasableItem
	{
	}

	public interface IBillingServiceCallback
	{
	}

	public class GooglePlayBillingService
	{
	}

	public class AmazonAppStoreBillingService
	{
	}

	public class SamsungAppsBillingService
	{
	}

	public class AppleAppStoreBillingService
	{
	}

	public class PostParameter
	{
	}
}

namespace Uniject
{
	public interface IUtil
	{
	}
}
