/*
 * A key and value setting row with a description.
 */
namespace Ralneno.Connect
{
    public partial class GlobalSettings
    {
        public string GS_Key { get; set; }
        public string GS_Value { get; set; }
        public string GS_Descr { get; set; }
    }
}
