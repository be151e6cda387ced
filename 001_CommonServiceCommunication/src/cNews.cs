using System.Xml;
using System.Xml.Serialization;

namespace CommonServiceCommunication
{
    /// <summary>
    /// The XmlRoot name matches the class name and has to match what the service sends.
    /// </summary>
    [XmlRoot(ElementName = "cNews")]
    public class cNews
    {
        /// <summary>
        /// A reply that omits any of these four elements leaves that property as an empty string.
        /// </summary>
        private string m_sNewsTitle = string.Empty;
        private string m_sNewsURL = string.Empty;
        private string m_sTollFreeNo = string.Empty;
        private string m_sEmailAddress = string.Empty;

        [XmlElement(ElementName = "NewsTitle")]
        public string NewsTitle
        {
            get { return m_sNewsTitle; }
            set { m_sNewsTitle = value; }
        }

        [XmlElement(ElementName = "NewsURL")]
        public string NewsURL
        {
            get { return m_sNewsURL; }
            set { m_sNewsURL = value; }
        }

        [XmlElement(ElementName = "TollFreeNo")]
        public string TollFreeNo
        {
            get { return m_sTollFreeNo; }
            set { m_sTollFreeNo = value; }
        }
        
        [XmlElement(ElementName = "EmailAddress")]
        public string EmailAddress
        {
            get { return m_sEmailAddress; }
            set { m_sEmailAddress = value; }
        }        
    }
}
