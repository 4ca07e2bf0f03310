/*
 * Stores a build can bill through, plus the Unity editor.
 */
namespace Unibill.Impl {
	public enum BillingPlatform {
		GooglePlay,
		AmazonAppstore,
		SamsungApps,
		AppleAppStore,
		MacAppStore,
		WindowsPhone8,
		Windows8_1,
		UnityEditor
	}
}
