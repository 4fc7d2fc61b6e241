/*
 * Derives a machine id by joining the BIOS, disk and processor identifiers and hashing them with
 * the supplied service. If that fails, it falls back to a fixed constant. The id is computed once
 * in the constructor, and GetIdWithDefaultHash builds a fresh instance, so each call queries the
 * hardware again.
 */
using Telerik.Licensing;

namespace Telerik.Licensing
{
    /// <summary>
    /// Represents the unique system id
    /// </summary>
    internal class UniqueMachineId
    {
        // ReSharper disable once InconsistentNaming
        private const string DefaultId = "ZGVmYXVsdF9pZA==";

        private readonly IHashingService _hashService;

        /// <summary>
        /// Initializes a new instance of the <see cref="UniqueMachineId"/> class.
        /// </summary>
        /// <param name="service">The service</param>
        public UniqueMachineId(IHashingService service)
        {
            _hashService = service;
            Id = ReadKey();
        }

        /// <summary>
        /// Gets the unique machine id
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Gets the id with the default hashing service
        /// </summary>
        /// <returns>The id</returns>
        public static string GetIdWithDefaultHash()
        {
            return new UniqueMachineId(HashService.GetInstance()).Id;
        }

        public override string ToString()
        {
            return Id;
        }

        private string ReadKey()
        {
            try
            {
                // The concatenation order is part of the id, since the same three strings in
                // another order would hash differently. Any exception, from a hardware query or
                // from the hash, yields DefaultId.
                return _hashService.Sha256(Bios.GetId() + Hdd.GetId() + Processor.GetId());
            }
            catch
            {
                return DefaultId;
            }
        }
    }
}
