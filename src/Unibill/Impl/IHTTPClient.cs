/*
 * Sends a POST to a URL with any number of parameters.
 */
namespace Unibill.Impl {
	public interface IHTTPClient {
		void doPost(string url, params PostParameter[] parameters);
	}
}
