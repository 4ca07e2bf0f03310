namespace Unibill {
	/// <summary>
	/// Reason given when a purchase does not complete. The values cover readiness, store
	/// availability, repurchase, inventory, signature checks, user cancellation and bank decline,
	/// with UNKNOWN for anything else.
	/// </summary>
	public enum PurchaseFailureReason {
		/// <summary>
		/// A purchase operation was attempted before
		/// Unibill had completed initialisation.
		/// </summary>
		BILLER_NOT_READY,

		/// <summary>
		/// The app store reported as billing service was unavailable at the time
		/// of purchase.
		/// </summary>
		BILLING_UNAVAILABLE,

		/// <summary>
		/// A purchase of a non cunsumable item was attempted when
		/// a purchase of that item has already been made and not
		/// marked as consumed.
		/// </summary>
		CANNOT_REPURCHASE_NON_CONSUMABLE,

		/// <summary>
		/// The item to perform a purchase for was not found
		/// in the Unibill inventory.
		/// </summary>
		ITEM_UNAVAILABLE,

		/// <summary>
		/// Signature invalid
		/// </summary>
		SIGNATURE_INVALID,

		/// <summary>
		/// The purchase was cancelled. This usually occurs when the user hits the 'Back'
		/// button during a purchase.
		/// </summary>
		USER_CANCELLED,

		/// <summary>
		/// Payment Declined By Bank
		/// </summary>
		PAYMENT_DECLINED,

		/// <summary>
		/// The purchase failed for an unknown reason.
		/// </summary>
		UNKNOWN
	}
}
