using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace CommonServiceCommunication
{
    [XmlRoot(ElementName = "cUpdate")]
    public class cUpdate
    {
        /// <summary>
        /// There is no initializer, so this stays null when the UpdateList element is absent.
        /// Callers must check for null before iterating.
        /// </summary>
        private List<cUpdateDetail> m_UpdateList;

        /// <summary>
        /// The list is written as an UpdateList wrapper holding one cUpdateDetail element per
        /// entry. An empty wrapper gives an empty list.
        /// </summary>
        [XmlArray(ElementName = "UpdateList")]
        [XmlArrayItem(ElementName = "cUpdateDetail")]
        public List<cUpdateDetail> UpdateList
        {
            get { return m_UpdateList; }
            set { m_UpdateList = value; }
        }
    }

    public class cUpdateDetail
    {
        private string m_DbUrl = string.Empty;
        private int m_DBVersion = 0;
        /// <summary>
        /// FileSize is a long so sizes above 2 GB (over int's 2,147,483,647) still deserialize.
        /// </summary>
        private long m_FileSize = 0;
        private string m_FileName = string.Empty;

        [XmlElement(ElementName = "DBVersion")]
        public int DBVersion
        {
            get { return m_DBVersion; }
            set { m_DBVersion = value; }
        }

        [XmlElement(ElementName = "DbUrl")]
        public string DbUrl
        {
            get { return m_DbUrl; }
            set { m_DbUrl = value; }
        }

        [XmlElement(ElementName = "FileSize")]
        public long FileSize
        {
            get { return m_FileSize; }
            set { m_FileSize = value; }
        }

        [XmlElement(ElementName = "FileName")]
        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }
              

    }
}
