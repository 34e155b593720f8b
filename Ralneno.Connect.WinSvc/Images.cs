/*
 * One stored image row: its id, camera number, date, file path and I_VRN text.
 */
using System;

namespace Ralneno.Connect
{
    using System;
    
    public partial class Images
    {
        public int I_ID { get; set; }
        public int I_Camera { get; set; }
        public System.DateTime I_Date { get; set; }
        public string I_ImagePath { get; set; }
        public string I_VRN { get; set; }
    }
}
