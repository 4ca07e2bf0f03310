using System.Collections.Generic;

namespace Uniject
{
    /// <summary>
    /// Each call returns an object, and getResponse gives the headers, body and error of the latest
    /// request.
    /// </summary>
    public interface IURLFetcher {
        /* Perform a blocking GET request. */
        object doGet(string url, Dictionary<string, string> headers);

        /* Perform a blocking POST request. */
        object doPost(string url, Dictionary<string, string> parameters);

        /* Returns the Response from the latest HTTP request. */
        IHTTPRequest getResponse();
    }
}
