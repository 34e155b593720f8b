/*
 * One row of schema-version history: the major and minor version, whether the change succeeded,
 * when it ran, and its command and error text. Any of the nullable columns may be null.
 */
namespace Ralneno.Connect
{
    using System;
    
    public partial class DBSchemaVersion
    {
        public int ID { get; set; }
        public Nullable<int> VersionMajor { get; set; }
        public Nullable<int> VersionMinor { get; set; }
        public Nullable<bool> ModificationOK { get; set; }
        public Nullable<System.DateTime> ModificationDate { get; set; }
        public string ModificationCommand { get; set; }
        public string ModificationError { get; set; }
    }
}
