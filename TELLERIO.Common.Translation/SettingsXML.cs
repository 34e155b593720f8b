using System.Configuration;
using System.Data.Entity.Core.EntityClient;

namespace TELLERIO.Common.Translation
{
    /// <summary>
    /// Settings of the library: the database connection, by default the store part of the caller's GlobalEntities connection string.
    /// </summary>
    public static class SettingsXML
    {
        private static string connectionStringServer;

        public static string ConnectionStringServer
        {
            get
            {
                if (connectionStringServer == null && ConfigurationManager.ConnectionStrings["GlobalEntities"] != null)
                    connectionStringServer = new EntityConnectionStringBuilder(ConfigurationManager.ConnectionStrings["GlobalEntities"].ConnectionString).ProviderConnectionString;
                return connectionStringServer;
            }
            set { connectionStringServer = value; }
        }
    }
}
