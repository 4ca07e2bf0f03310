using System;

namespace Unibill
{
	/// <summary>
	/// Interface defining extensions available when using Unibill with the Apple App Store.
	/// </summary>
	public interface IAppleExtensions  {

		/// <summary>
		/// Invoked when a call to refreshAppReceipt is successful.
		/// </summary>
		event Action<string> onAppReceiptRefreshed;
		
		/// <summary>
		/// Invoked when a call to refreshAppReceipt fails.
		/// </summary>
		event Action onAppReceiptRefreshFailed;

		/// <summary>
		/// Causes Unibill to attempt generation of a new App Receipt.
		/// Upon completion, either onAppReceiptRefreshed or onAppReceiptRefreshFailed
		/// will be invoked.
		/// </summary>
		void refreshAppReceipt();
	}
}
