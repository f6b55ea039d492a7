// Stand-in for Dropbox.Api.Stone.IDownloadResponse<T>: a download's metadata and its content.
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Dropbox.Api.Stone
{
    public interface IDownloadResponse<TResponse> : IDisposable
    {
        TResponse Response { get; }

        Task<Stream> GetContentAsStreamAsync();

        Task<byte[]> GetContentAsByteArrayAsync();

        Task<string> GetContentAsStringAsync();
    }

    /// <summary>The content is read when the download is made, so later uploads do not change it.</summary>
    internal sealed class DownloadResponse<TResponse> : IDownloadResponse<TResponse>
    {
        private readonly byte[] content;

        internal DownloadResponse(TResponse response, byte[] content)
        {
            Response = response;
            this.content = content;
        }

        public TResponse Response { get; private set; }

        public Task<Stream> GetContentAsStreamAsync()
        {
            return Task.FromResult<Stream>(new MemoryStream(content, false));
        }

        public Task<byte[]> GetContentAsByteArrayAsync()
        {
            return Task.FromResult((byte[])content.Clone());
        }

        public Task<string> GetContentAsStringAsync()
        {
            return Task.FromResult(Encoding.UTF8.GetString(content));
        }

        /// <summary>
        /// Disposing frees nothing in this stub, so the content can still be read afterwards,
        /// unlike Dropbox.Api, whose download response disposes its HTTP response.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
