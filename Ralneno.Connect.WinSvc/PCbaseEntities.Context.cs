/*
 * An Entity Framework database-first context opened through the connection string named
 * PCbaseEntities in the application configuration. It exposes camera, schema-version, setting and
 * image tables as sets.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace Ralneno.Connect
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class PCbaseEntities : DbContext
    {
        public PCbaseEntities()
            : base("name=PCbaseEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The database-first pattern: the model must come from the mapping metadata in the
            // connection string. If Entity Framework tries to build the model from code, this
            // throws.
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<Cameras> Cameras { get; set; }
        public virtual DbSet<DBSchemaVersion> DBSchemaVersion { get; set; }
        public virtual DbSet<GlobalSettings> GlobalSettings { get; set; }
        public virtual DbSet<Images> Images { get; set; }
    }
}
