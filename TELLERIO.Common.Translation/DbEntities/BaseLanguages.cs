/*
 * Entity row for the BaseLanguages set, linked to its TextTranslation rows through a virtual
 * collection.
 */
namespace TELLERIO.Common.Translation.DbEntities
{
    using System;
    using System.Collections.Generic;
    
    public class BaseLanguages
    {
        public BaseLanguages()
        {
            this.TextTranslation = new HashSet<TextTranslation>();
        }
    
        public int BL_ID { get; set; }
        public string BL_Language { get; set; }
        /// <summary>
        /// BL_OrderUsage may be null, so readers must handle a missing value; BL_Banner is a raw
        /// byte array and may also be null.
        /// </summary>
        public Nullable<int> BL_OrderUsage { get; set; }
        public byte[] BL_Banner { get; set; }
    
        public virtual ICollection<TextTranslation> TextTranslation { get; set; }
    }
}
