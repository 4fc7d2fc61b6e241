/*
 * Signals missing product information data; it derives from the installer base exception, so
 * handlers that catch that base also catch this one.
 */
using System;

using Telerik.CommonInstaller.Application.Exceptions;

namespace Telerik.CommonInstaller.Application.Exceptions
{
    public class MissingProductInfoDataException : CommonInstallerException
    {
        public MissingProductInfoDataException(string message) : base(message)
        { }

        public MissingProductInfoDataException(string message, Exception innerException) : base(message, innerException)
        { }

    }
}
