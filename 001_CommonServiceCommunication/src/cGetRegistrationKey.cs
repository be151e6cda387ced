using System.Xml;
using System.Xml.Serialization;

namespace CommonServiceCommunication
{
    /// <summary>
    /// The Status and Key element names are the contract with the service; a missing element stays
    /// empty, not null.
    /// </summary>
    [XmlRoot(ElementName = "cGetRegistrationKey")]
    public class cGetRegistrationKey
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
