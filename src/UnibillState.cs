/// <summary>
/// Overall outcome values (success, success with errors, critical error), followed by the kinds of
/// purchasable item.
/// </summary>
public enum UnibillState {
	SUCCESS,
	SUCCESS_WITH_ERRORS,
	CRITICAL_ERROR,
}

public enum PurchaseType {
	Consumable,
	NonConsumable,
	Subscription
}
