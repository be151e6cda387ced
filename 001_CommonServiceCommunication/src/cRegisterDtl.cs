using System.Xml;
using System.Xml.Serialization;

namespace CommonServiceCommunication
{
    /// <summary>
    /// Every element name below has to match the service's XML exactly, since XmlSerializer matches
    /// names case-sensitively.
    /// </summary>
    [XmlRoot(ElementName = "cRegisterDtl")]
    public class cRegisterDtl
    {
        /// <summary>
        /// String fields start empty, so an element absent from the reply reads as an empty string
        /// rather than null.
        /// </summary>
        private string m_sStatus = string.Empty;
        private string m_sKey = string.Empty;

        private string m_FName = string.Empty;
        private string m_LName = string.Empty;
        private string m_EmailID = string.Empty;

        private string m_District = string.Empty;
        private string m_City = string.Empty;
        private string m_MobileNo = string.Empty;
        private string m_State = string.Empty;

        private string m_Country = string.Empty;
        private string m_DealerCode = string.Empty;
        private string m_LicenseType = string.Empty;
        /// <summary>
        /// The XmlSerializer leaves this at 0 when the IsRegistered element is missing. Content
        /// that cannot be parsed as an integer makes deserialization throw.
        /// </summary>
        private int m_IsRegistered = 0;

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

        [XmlElement(ElementName = "FName")]
        public string FName
        {
            get { return m_FName; }
            set { m_FName = value; }
        }

        [XmlElement(ElementName = "LName")]
        public string LName
        {
            get { return m_LName; }
            set { m_LName = value; }
        }

        [XmlElement(ElementName = "EmailID")]
        public string EmailID
        {
            get { return m_EmailID; }
            set { m_EmailID = value; }
        }

        [XmlElement(ElementName = "District")]
        public string District
        {
            get { return m_District; }
            set { m_District = value; }
        }

        [XmlElement(ElementName = "City")]
        public string City
        {
            get { return m_City; }
            set { m_City = value; }
        }

        [XmlElement(ElementName = "MobileNo")]
        public string MobileNo
        {
            get { return m_MobileNo; }
            set { m_MobileNo = value; }
        }

        [XmlElement(ElementName = "State")]
        public string State
        {
            get { return m_State; }
            set { m_State = value; }
        }

        [XmlElement(ElementName = "Country")]
        public string Country
        {
            get { return m_Country; }
            set { m_Country = value; }
        }

        [XmlElement(ElementName = "DealerCode")]
        public string DealerCode
        {
            get { return m_DealerCode; }
            set { m_DealerCode = value; }
        }

        [XmlElement(ElementName = "LicenseType")]
        public string LicenseType
        {
            get { return m_LicenseType; }
            set { m_LicenseType = value; }
        }

        /// <summary>
        /// This is an int, not a bool, so the XML carries a number; changing the type would change
        /// what the service must send.
        /// </summary>
        [XmlElement(ElementName = "IsRegistered")]
        public int IsRegistered
        {
            get { return m_IsRegistered; }
            set { m_IsRegistered = value; }
        }
        
    }
}
