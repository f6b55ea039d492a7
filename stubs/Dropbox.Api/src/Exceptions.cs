// Stand-in for Dropbox.Api's exceptions: DropboxException, HttpException and ApiException<TError> (an error answer of a route).
using System;

namespace Dropbox.Api
{
    public class DropboxException : Exception
    {
        public DropboxException(string message) : base(message)
        {
        }
    }

    /// <summary>A failed HTTP exchange. The stand-in makes none, so it never throws this.</summary>
    public class HttpException : DropboxException
    {
        public HttpException(int statusCode, string message = null, Uri uri = null) : base(message)
        {
            StatusCode = statusCode;
            RequestUri = uri;
        }

        public int StatusCode { get; private set; }

        public Uri RequestUri { get; private set; }
    }

    /// <summary>A route's error answer; the message is the error's tag path, e.g. "path/not_found/".</summary>
    public sealed class ApiException<TError> : DropboxException
    {
        public ApiException(TError errorResponse, string message) : base(message)
        {
            ErrorResponse = errorResponse;
        }

        public TError ErrorResponse { get; private set; }
    }
}
