/*
 * Read-only view of a finished HTTP response: headers, raw body bytes, body as text and any error.
 */
using System.Collections.Generic;

namespace Uniject
{
    public interface IHTTPRequest {
        Dictionary<string, string> responseHeaders { get; }
        byte[] bytes { get; }
        string contentString { get; }
        string error { get; }    
    }
}
