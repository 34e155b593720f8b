/*
 * A small serializable record of a camera's name, sensitivity, maximum difference value,
 * brightness target and image bytes. Its sensitivity defaults to 5 and its name to "ERROR". Clone
 * makes a shallow copy, so the clone and the source share the same JpgImg array. Because
 * DataContractSerializer skips field initializers, a deserialized instance without a name carries
 * null rather than "ERROR".
 */
using System.Runtime.Serialization;

namespace Ralneno.Connect
{
    [DataContract]
    public class CamStateMD
    {
        private string name = "ERROR";

        [DataMember]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        private int c_MDSensitivity = 5;

        [DataMember]
        public int C_MDSensitivity
        {
            get
            {
                return c_MDSensitivity;
            }
            set
            {
                c_MDSensitivity = value;
            }
        }

        private int _MDMaxDiffValue;

        [DataMember]
        public int m_MDMaxDiffValue
        {
            get
            {
                return _MDMaxDiffValue;
            }
            set
            {
                _MDMaxDiffValue = value;
            }
        }

        private byte[] jpgImg;

        [DataMember]
        public byte[] JpgImg
        {
            get { return jpgImg; }
            set { jpgImg = value; }
        }
        
        public CamStateMD Clone()
        {
            return (CamStateMD)MemberwiseClone();
        }

        [DataMember]
        public int BrightnessTarget { get; set; }
    }
}
