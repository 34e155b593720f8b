/*
 * Flat entity row for the BaseErrors set; GlobalEntities.CheckErrorTable takes the same five
 * values as parameters.
 */
namespace TELLERIO.Common.Translation.DbEntities
{
    public class BaseErrors
    {
        public int BE_ID { get; set; }
        public int BE_Category { get; set; }
        public int BE_Action { get; set; }
        public string BE_Display { get; set; }
        public string BE_Descr { get; set; }
    }
}
