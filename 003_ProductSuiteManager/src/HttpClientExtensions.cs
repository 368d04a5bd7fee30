/*
 * Adds gzip and deflate to an HttpClient's Accept-Encoding default headers, either together or one
 * at a time.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using Catel;

namespace ProductSuiteManager
{
    internal static class HttpClientExtensions
    {
        public static void AcceptGzipAndDeflate(this HttpClient httpClient)
        {
            Argument.IsNotNull(() => httpClient);

            httpClient.AcceptGzip();
            httpClient.AcceptDeflate();
        }

        public static void AcceptGzip(this HttpClient httpClient)
        {
            Argument.IsNotNull(() => httpClient);

            // The entry goes into DefaultRequestHeaders, so it applies to every later request from
            // this client. No check is made for an entry that is already present.
            httpClient.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
        }

        public static void AcceptDeflate(this HttpClient httpClient)
        {
            Argument.IsNotNull(() => httpClient);

            httpClient.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("deflate"));
        }
    }
}
