namespace Telerik.CommonInstaller.Operations.Helpers
{
    public interface IMD5HashValidator
    {
        /// <summary>
        /// Checks whether file has expected hash.
        /// </summary>
        /// <param name="fileLocation">The local file location.</param>
        /// <param name="md5Hash">The hash to compare against.</param>
        /// <returns>True if file has matching hash or False otherwise.</returns>
        bool CheckIsHashValid(string fileLocation, string md5Hash);

        string GetMD5Hash(string fileLocation);
    }
}
