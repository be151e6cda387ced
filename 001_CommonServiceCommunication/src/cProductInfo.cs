using System.Xml;
using System.Xml.Serialization;

namespace CommonServiceCommunication
{
    [XmlRoot(ElementName = "cProductInfo")]
    public class cProductInfo
    {
        /// <summary>
        /// The field starts at -2, so a reply without an Error element keeps -2 rather than 0.
        /// Anything comparing Error must allow for that value.
        /// </summary>
        private int m_nError = -2;
        private int m_nLicenseDays = 0;
        /// <summary>
        /// DBDate and TodayDate travel as plain numbers. The XML carries no date format, only a
        /// long.
        /// </summary>
        private long m_nDBDate = 0;
        private long m_nTodayDate = 0;

        /// <summary>
        /// A default instance is created so AppVersion is non-null even when the reply omits that
        /// element; its Version and URL are then empty.
        /// </summary>
        cAppVersion oAppVersion=new cAppVersion();

        [XmlElement(ElementName = "AppVersion")]
        public cAppVersion AppVersion
        {
            get { return oAppVersion; }
            set { oAppVersion = value; }
        }

        [XmlElement(ElementName = "Error")]
        public int Error
        {
            get { return m_nError; }
            set { m_nError = value; }
        }

        [XmlElement(ElementName = "LicenseDays")]
        public int LicenseDays
        {
            get { return m_nLicenseDays; }
            set { m_nLicenseDays = value; }
        }

        [XmlElement(ElementName = "DBDate")]
        public long DBDate
        {
            get { return m_nDBDate; }
            set { m_nDBDate = value; }
        }

        [XmlElement(ElementName = "TodayDate")]
        public long TodayDate
        {
            get { return m_nTodayDate; }
            set { m_nTodayDate = value; }
        }
                        
    }

    
}
