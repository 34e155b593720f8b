/*
 * Entity row for the BaseTeraSubdev set; its collection lists the BaseCashCounters rows, which
 * point back through their own BaseTeraSubdev navigation.
 */
namespace TELLERIO.Common.Translation.DbEntities
{
    using System.Collections.Generic;
    
    public class BaseTeraSubdev
    {
        /// <summary>
        /// Starting with an empty HashSet lets callers add counters to a new row before it is
        /// saved.
        /// </summary>
        public BaseTeraSubdev()
        {
            this.BaseCashCounters = new HashSet<BaseCashCounters>();
        }
    
        public int BTS_ID { get; set; }
        public int BTS_Dev { get; set; }
        public int BTS_Model { get; set; }
        public string BTS_OrgText { get; set; }
        public string BTS_Descr { get; set; }
    
        public virtual ICollection<BaseCashCounters> BaseCashCounters { get; set; }
    }
}
