/*
 * Copies HTTP response content into a caller's stream. It decompresses the content first when the
 * Content-Encoding header names gzip or deflate, and it also reads the text encoding from the
 * Content-Type charset. The decoder is chosen through IsGzipped and IsDeflated, which both rely on
 * IsContentEncoding's case-insensitive header match.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text;
using Catel;

namespace ProductSuiteManager
{
    internal static class HttpContentExtensions
    {
        #region Fields
        /// <summary>
        /// These characters are stripped from both ends of a charset value, so a quoted value such
        /// as "utf-8" becomes utf-8.
        /// </summary>
        private static readonly char[] CharSetTrimArray = new[] { '\"', ' ' };
        #endregion

        #region Methods
        public static async Task CopyContentToStreamAsync(this HttpContent httpContent, Stream destination, IProgress<int>? progress = null)
        {
#pragma warning disable IDISP001 // Dispose created
            if (httpContent is null)
            {
                return;
            }

            // Gzip is tested before deflate. Content whose header lists both, as in gzip, deflate,
            // therefore goes through the gzip decoder only.
            if (httpContent.IsGzipped())
            {
                var contentStream = await httpContent.ReadAsStreamAsync();
                // The content stream has no using of its own because disposing the GZipStream also
                // disposes the stream it wraps. The same holds for the deflate branch.
                using (var compressedStream = new GZipStream(contentStream, CompressionMode.Decompress))
                {
                    await compressedStream.CopyToAsync(destination, progress);
                }
            }
            else if (httpContent.IsDeflated())
            {
                var contentStream = await httpContent.ReadAsStreamAsync();
                using (var compressedStream = new DeflateStream(contentStream, CompressionMode.Decompress))
                {
                    await compressedStream.CopyToAsync(destination, progress);
                }
            }
            else
            {
                using (var contentStream = await httpContent.ReadAsStreamAsync())
                {
                    await contentStream.CopyToAsync(destination, progress, length: httpContent.Headers.ContentLength);
                }
            }
#pragma warning restore IDISP001 // Dispose created
        }

        public static Encoding GetEncoding(this HttpContent httpContent)
        {
            var encoding = Encoding.UTF8;

            if (httpContent.Headers.ContentType is not null && !string.IsNullOrEmpty(httpContent.Headers.ContentType.CharSet))
            {
                // Without a Content-Type header or a charset, the result stays UTF-8. An unknown
                // charset name makes Encoding.GetEncoding throw.
                encoding = Encoding.GetEncoding(httpContent.Headers.ContentType.CharSet.Trim(CharSetTrimArray));
            }

            return encoding;
        }

        public static bool IsGzipped(this HttpContent httpContent)
        {
            return httpContent.IsContentEncoding("gzip");
        }

        public static bool IsDeflated(this HttpContent httpContent)
        {
            return httpContent.IsContentEncoding("deflate");
        }

        public static bool IsContentEncoding(this HttpContent httpContent, string contentEncoding)
        {
            if (httpContent is null)
            {
                return false;
            }

            var headersContentEncoding = httpContent.Headers.ContentEncoding;
            if (headersContentEncoding.Count == 0)
            {
                return false;
            }

            // The check matches if any listed encoding equals the requested one ignoring case, so
            // a header value of GZIP still counts as gzip.
            return headersContentEncoding.Where(x => x.EqualsIgnoreCase(contentEncoding)).Any();
        }
        #endregion
    }
}
