using System.Xml;
using System.Xml.Serialization;

namespace CommonServiceCommunication
{
    /// <summary>
    /// Same shape as cGetRegistrationKey but under its own root name. The two types cannot read
    /// each other's XML.
    /// </summary>
    [XmlRoot(ElementName = "cRegister")]
    public class cRegister
    {
        private string m_sStatus = string.Empty;
        private string m_sKey = string.Empty;

        [XmlElement(ElementName = "Status")]
        public string Status
        {
            get { return m_sStatus; }
            set { m_sStatus = value; }
        }

        [XmlElement(ElementName = "Key")]
        public string Key
        {
            get { return m_sKey; }
            set { m_sKey = value; }
        }
        
    }
}
