/*
 * Manages one shared isolated store, chosen once per process: the user store when the current
 * account's SID appears under the registry ProfileList key, and the machine store otherwise.
 * GetInstance hands out a single instance and replaces it once it is disposed. Each constructor
 * reopens the store into a static field that all instances share. Files are created and opened
 * through GetFileStream, which retries on IOException and holds one static lock while building
 * each stream; DeleteFile uses the same lock. Disposing removes the whole store, and with it every
 * file created through it.
 */
using System;
using System.IO;

using System.IO.IsolatedStorage;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using Microsoft.Win32;

namespace Telerik.CommonInstaller.Operations.TelerikInstallersDownloader
{
    public class DownloadsStorage : IDisposable
    {
        #region Constructors

        /// <summary>
        /// Runs once before first use, so the user-or-machine choice stays fixed for the process
        /// and all instances share one lock object.
        /// </summary>
        static DownloadsStorage()
        {
            userHasProfile = UserHasProfile();
            storeSyncObject = new object();
        }

        private DownloadsStorage()
        {
            // Assigns the static field, so a new instance replaces the store that earlier
            // instances referred to.
            storage = GetCurrentStore();
        }

        ~DownloadsStorage()
        {
            // Call Dispose with false.  Since we're in the
            // destructor call, the managed resources will be
            // disposed of anyway.
            Dispose(false);
        }

        #endregion

        #region Public properties

        internal IsolatedStorageFile IsolatedStorageFile
        {
            get
            {
                CheckDisposed();
                return storage;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns the existing instance until it is disposed, then builds a new one, which reopens
        /// the store.
        /// </summary>
        public static DownloadsStorage GetInstance()
        {
            if (instance == null || instance.disposed)
            {
                instance = new DownloadsStorage();
            }

            return instance;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        #region Internal functions

        /// <summary>
        /// Creates a randomly named file, sets its length to size to reserve the space, closes it
        /// and returns the generated name so OpenFile can reopen it later.
        /// </summary>
        public string CreateUserScopedFileStreamWithRandomName(int retryCount, long size)
        {
            string fileName = null;

            using (Stream stream = this.GetFileStream(retryCount, FileMode.Create, FileAccess.Write, FileShare.ReadWrite, ref fileName))
            {
                stream.SetLength(size);
            }

            return fileName;
        }

        /// <summary>
        /// The caller's name is passed by reference, so no random name is generated, and
        /// FileMode.Open requires the file to exist already.
        /// </summary>
        public Stream OpenFile(int retryCount, string fileName, FileAccess fileAccess, FileShare fileShare)
        {
            return GetFileStream(retryCount, FileMode.Open, fileAccess, fileShare, ref fileName);
        }

        internal void DeleteFile(string fileName)
        {
            lock (storeSyncObject)
            {
                // Goes through GetInstance, so the deletion targets the current shared store even
                // when this instance has been disposed.
                GetInstance().IsolatedStorageFile.DeleteFile(fileName);
            }
        }

        internal bool disposed;

        #endregion

        /// <summary>
        /// When disposing is true, it removes the store under the lock, marks this instance
        /// disposed and clears the static field. From the finalizer, it opens a fresh store for the
        /// same scope and removes that one instead. InvalidOperationException and
        /// IsolatedStorageException are swallowed, so release never surfaces them.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    lock (storeSyncObject)
                    {
                        if (!this.disposed)
                        {
                            this.disposed = true;
                            GC.SuppressFinalize(this);

                            // Remove deletes the store's contents, and the using then disposes the
                            // store object.
                            using (storage)
                            {
                                storage.Remove();
                            }
                        }

                        storage = null;
                    }

                    // Note disposing has been done.
                    GC.SuppressFinalize(this);
                }
                else
                {
                    using (IsolatedStorageFile store = GetCurrentStore())
                    {
                        store.Remove();
                    }
                }
            }
            catch (InvalidOperationException) { }
            catch (IsolatedStorageException) { }
        }


        #region Private members

        /// <summary>
        /// Asserts read access to the ProfileList key and the principal permission, then looks for
        /// a subkey named by the current user's SID. The finally block closes the key and reverts
        /// the assert even if the lookup throws.
        /// </summary>
        [SecuritySafeCritical, SecurityCritical]
        private static bool UserHasProfile()
        {
            SecurityPermission securityPermission = new SecurityPermission(
                SecurityPermissionFlag.ControlPrincipal);

            RegistryPermission registryPermission =
                new RegistryPermission(RegistryPermissionAccess.Read,
                    (@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion" +
                        @"\ProfileList"));
            PermissionSet permissionSet = new PermissionSet(PermissionState.None);

            permissionSet.AddPermission(securityPermission);
            permissionSet.AddPermission(registryPermission);
            permissionSet.Assert();

            bool userHasProfile = false;
            RegistryKey _profileListKey = null;

            try
            {
                _profileListKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows" +
                    @" NT\CurrentVersion\ProfileList\" + WindowsIdentity.GetCurrent().User.Value);

                userHasProfile = (_profileListKey != null);
            }
            catch (NotImplementedException)
            {
                // Mono has no Windows account SID: the user's home holds the profile there.
                userHasProfile = true;
            }
            finally
            {
                if (_profileListKey != null)
                    _profileListKey.Close();

                CodeAccessPermission.RevertAssert();
            }
            return userHasProfile;
        }

        private void CheckDisposed()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("DownloadsStorage");
            }
        }

        /// <summary>
        /// Domain-scoped stores let every instance in this application domain see the same files.
        /// </summary>
        private IsolatedStorageFile GetCurrentStore()
        {
            if (userHasProfile)
            {
                return IsolatedStorageFile.GetUserStoreForDomain();
            }
            else
            {
                return IsolatedStorageFile.GetMachineStoreForDomain();
            }
        }

        private Stream GetStream(string fileName, FileMode fileMode, FileAccess fileAccess, FileShare fileShare)
        {
            CheckDisposed();
            return new DownloadFileStream(fileName, fileMode, fileAccess, fileShare, this);
        }

        /// <summary>
        /// Accepts retryCount from 0 to 100 and makes up to retryCount plus one attempts; with
        /// retryCount 3, retry runs 3, 2, 1, 0, giving four attempts. Each IOException moves on to
        /// the next attempt, and the last IOException is rethrown once all attempts fail.
        /// </summary>
        private Stream GetFileStream(int retryCount, FileMode fileMode, FileAccess fileAccess, FileShare fileShare, ref string fileName)
        {
            if (retryCount < 0 || retryCount > 100)
            {
                throw new ArgumentOutOfRangeException("retryCount");
            }

            for (int retry = retryCount; retry >= 0; --retry)
            {
                try
                {
                    if (fileName == null)
                    {
                        // The name is generated only when the caller supplied none, and it is
                        // written back through ref so the creating method can return it.
                        fileName = Path.GetRandomFileName();
                    }

                    // Holds the shared lock while the stream is built, so creation does not
                    // overlap store removal or file deletion.
                    lock (storeSyncObject)
                    {
                        return GetStream(fileName, fileMode, fileAccess, fileShare);
                    }
                }
                catch (IOException)
                {
                    if (retry <= 0)
                    {
                        throw;
                    }
                }
            }
            throw new Exception("Unable to create temporary file");
        }

        #endregion

        /// <summary>
        /// How many times the downloader retries creating or opening a file of the store.
        /// </summary>
        internal const int FileRetryCount = 3;

        private static DownloadsStorage instance;
        /// <summary>
        /// Static, so all instances share it: each constructor overwrites it and Dispose(true) sets
        /// it to null.
        /// </summary>
        private static IsolatedStorageFile storage;
        private static object storeSyncObject;

        private static bool userHasProfile;
    }
}
