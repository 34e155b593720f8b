/*
 * A serializable copy of an Images row. The second constructor copies all five columns. The
 * parameterless one leaves the fields at their type defaults, so I_ImagePath and I_VRN are null.
 */
using System;
using System.Runtime.Serialization;

namespace Ralneno.Connect
{
    [DataContract]
    public class _PC_Images
    {
        public _PC_Images()
        {
           
        }

        public _PC_Images(Images img)
        {
            I_ID = img.I_ID;
            I_Date = img.I_Date;
            I_Camera = img.I_Camera;
            I_ImagePath = img.I_ImagePath;
            I_VRN = img.I_VRN;
        }

        [DataMember]
        public int I_ID { get; set; }
        
        [DataMember]
        public int I_Camera { get; set; }
        
        [DataMember]
        public DateTime I_Date { get; set; }

        [DataMember]
        public string I_ImagePath { get; set; }

        [DataMember]
        public string I_VRN { get; set; }

     }
}
