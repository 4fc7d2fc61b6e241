/*
 * Extension methods that walk an exception's InnerException chain. One method finds the deepest
 * exception, others find the first or the deepest exception of a given type, or the outermost
 * WebException. The SSL/TLS checks combine the WebException search with a case-insensitive message
 * match. UrlRetriever relies on the deepest-of-type search to locate a service call's URL.
 */
using System;
using System.Net;

namespace Telerik.CommonInstaller.DataAccess.Exceptions
{
    public static class InnerExceptionSearcher
    {
        private const string SslExceptionErrorMessageSubstring = "SSL/TLS";

        /// <summary>
        /// The method recurses until InnerException is null; e itself must not be null.
        /// </summary>
        public static Exception GetInnerMostException(this Exception e)
        {
            if (e.InnerException == null)
            {
                return e;
            }
            return GetInnerMostException(e.InnerException);
        }

        /// <summary>
        /// Returns the outermost WebException in the chain, starting with the exception itself, or
        /// null when there is none. A null argument throws.
        /// </summary>
        public static WebException GetInnerWebException(this Exception exception)
        {
            if (exception is WebException)
            {
                return (WebException)exception;
            }
            if (exception.InnerException == null)
            {
                return null;
            }
            return GetInnerWebException(exception.InnerException);
        }

        /// <summary>
        /// Returns the outermost match. For the chain A(match) → B(match) it returns A, and a null
        /// start returns null.
        /// </summary>
        public static Exception GetFirstInnerExceptionOfType<Type>(this Exception e)
        {
            if (e == null)
            {
                return null;
            }
            if (e is Type)
            {
                return e;
            }
            return GetFirstInnerExceptionOfType<Type>(e.InnerException);
        }

        /// <summary>
        /// Returns the deepest match. For the chain A(match) → B(no match) → C(match) it returns C;
        /// when only A matches, the inner search gives null and A is returned.
        /// </summary>
        public static Exception GetInnerMostExceptionOfType<Type>(this Exception e)
        {
            if (e == null)
            {
                return null;
            }
            var innerException = GetInnerMostExceptionOfType<Type>(e.InnerException);
            if (innerException == null && e is Type)
            {
                return e;
            }
            return GetInnerMostExceptionOfType<Type>(e.InnerException);
        }

        /// <summary>
        /// Returns true as soon as any element is an SSL/TLS error. An empty array gives false, and
        /// a null array throws.
        /// </summary>
        public static bool CheckSslTlsErrorExists(this Exception[] exceptions)
        {
            foreach (var exception in exceptions)
            {
                if (CheckIsSslTlsError(exception))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool CheckIsSslTlsError(this Exception exception)
        {
            var webException = GetInnerWebException(exception);
            // A WebException must exist somewhere in the chain. After that, only the message of
            // that WebException or of the outer exception is checked for "SSL/TLS"; the messages
            // of exceptions between them are never examined.
            if (webException != null && (CheckIsSslTlsException(webException) || CheckIsSslTlsException(exception)))
            {
                return true;
            }
            return false;
        }

        private static bool CheckIsSslTlsException(Exception exception)
        {
            // The search ignores case and uses the invariant culture, so "ssl/tls" also matches.
            if (exception.Message.IndexOf(SslExceptionErrorMessageSubstring, StringComparison.InvariantCultureIgnoreCase) != -1)
            {
                return true;
            }
            return false;
        }
    }
}
