using System;
using System.Xml;
using System.Xml.Serialization;

namespace CommonServiceCommunication
{
    /// <summary>
    /// The root and element names are the XML contract with the service, so renaming them breaks
    /// the exchange with the other side.
    /// </summary>
    [XmlRoot(ElementName = "AppVersion")]
    public class cAppVersion
    {
        /// <summary>
        /// Both fields start empty, so a reply that leaves out an element gives an empty string,
        /// not null.
        /// </summary>
        private string m_sVersion = string.Empty;
        private string m_sURL = string.Empty;

        [XmlElement(ElementName = "Version")]
        public string Version
        {
            get { return m_sVersion; }
            set { m_sVersion = value; }
        }
                
        [XmlElement(ElementName = "URL")]
        public string URL
        {
            get { return m_sURL; }
            set { m_sURL = value; }
        }        
    }
}
