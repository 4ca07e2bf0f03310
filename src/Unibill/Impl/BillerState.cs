/*
 * Initialisation stages of a biller, including finishing with ordinary or critical errors.
 */
namespace Unibill.Impl {
	public enum BillerState {
		NOT_INITIALISED,
		INITIALISING,
		INITIALISED,
		INITIALISED_WITH_ERROR,
		INITIALISED_WITH_CRITICAL_ERROR
	}
}
