/*
 * Entity row for the TextTranslation set: a text keyed by language id and numeric type, form and
 * line values, with an optional BM_ID. GlobalEntities.UpdateTextTranslation also takes a
 * TT_Subform value, which has no property on this class.
 */
namespace TELLERIO.Common.Translation.DbEntities
{
    using System;
    
    public class TextTranslation
    {
        public int BL_ID { get; set; }
        public int TT_Type { get; set; }
        public int TT_Form { get; set; }
        public int TT_Line { get; set; }
        public string TT_Text { get; set; }
        public Nullable<int> BM_ID { get; set; }
    
        public virtual BaseLanguages BaseLanguages { get; set; }
    }
}
