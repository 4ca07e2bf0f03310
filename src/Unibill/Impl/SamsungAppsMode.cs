/*
 * Selects real Samsung purchases, or ones that always succeed or always fail.
 */
namespace Unibill.Impl {
	public enum SamsungAppsMode {
		PRODUCTION,
		ALWAYS_SUCCEED,
		ALWAYS_FAIL
	}
}
