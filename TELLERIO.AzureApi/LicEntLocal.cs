using System;

namespace TELLERIO.AzureApi
{
    /// <summary>
    /// A licence record as loaded from the table, for local lists.
    /// </summary>
    public class LicEntLocal
    {
        /// <summary>
        /// Set only by the constructor. A null entity is accepted without a check.
        /// </summary>
        public LicenseEntity Entity { get; private set; }

        public LicEntLocal(LicenseEntity entity)
        {
            Entity = entity;
        }
    }
}
