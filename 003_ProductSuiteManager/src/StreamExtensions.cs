/*
 * Copies one stream into another in fixed-size chunks, reporting whole-number percentage progress
 * and honouring cancellation between chunks.
 */
namespace ProductSuiteManager
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    internal static class StreamExtensions
    {
        #region Methods

        internal static async Task CopyToAsync(this Stream source, Stream destination, IProgress<int> progress, CancellationToken cancellationToken = default, int bufferSize = 4096, long? length = null)
        {
            var buffer = new byte[bufferSize];
            // A network stream has no Length, so the caller may give it; decompressing streams have
            // neither: their copy reports no percentage.
            var totalBytes = length ?? (source.CanSeek ? source.Length : 0L);
            var totalRead = 0L;

            // With 8192 bytes, the default 4096 buffer and reads that fill it, the reports are 50
            // and then 100.
            while (await source.ReadAsync(buffer, 0, buffer.Length, cancellationToken) is int bytesRead && bytesRead > 0)
            {
                await destination.WriteAsync(buffer, 0, bytesRead, cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();
                totalRead += bytesRead;
                if (totalBytes > 0)
                {
                    progress?.Report((int)((100.0 / totalBytes) * totalRead));
                }
            }
        }

        #endregion
    }
}
