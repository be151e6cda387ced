/*
 * Converts objects to indented XML text and parses XML text back into objects of a given type.
 * Both directions use one XmlSerializer cached per type. Serializing writes no XML declaration.
 * When the type carries an XmlRootAttribute, serializing maps the empty prefix to that root
 * namespace. On any exception, each method passes the message to cErrorLog.WriteLog and returns
 * its default: an empty string or null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace Common
{
    public class cXMLUtility
    {
        /// <summary>
        /// One serializer is cached per Type and reused by both methods, so the type's serializer
        /// is built only on first use. The dictionary is locked while it is read or filled.
        /// </summary>
        static Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();

        /// <summary>
        /// The check and the add happen under the same lock, so two threads asking for a new type
        /// cannot both add it, which would make Add throw on the duplicate key.
        /// </summary>
        private static XmlSerializer GetSerializer(Type objType)
        {
            lock (serializers)
            {
                if (!serializers.ContainsKey(objType))
                {
                    serializers.Add(objType, new XmlSerializer(objType));
                }
                return serializers[objType];
            }
        }

        public string GetXMLStringFromObject(object obj)
        {
            string strReturn = string.Empty;
            XmlSerializer xmlSerializer = null;
            try
            {
                StringWriter strWriter = new StringWriter();
                XmlSerializerNamespaces xmlSerializerNamespace = new XmlSerializerNamespaces();

                Type objType = obj.GetType();
                // Inherited attributes count too because the second argument is true, and only the
                // first match is used.
                object[] objAttributes = objType.GetCustomAttributes(typeof(XmlRootAttribute), true);

                if (objAttributes != null && objAttributes.Length > 0)
                {
                    XmlRootAttribute rootAttribute = objAttributes[0] as XmlRootAttribute;

                    // Mapping the empty prefix to the root namespace makes it the default
                    // namespace, so root-namespace elements are written without a prefix.
                    xmlSerializerNamespace.Add("", rootAttribute.Namespace);
                }

                System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
                settings.OmitXmlDeclaration = true;
                settings.Indent = true;

                System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(strWriter,settings);

                xmlSerializer = GetSerializer(objType);

                xmlSerializer.Serialize(xmlWriter, obj, xmlSerializerNamespace);

                // The writer is flushed and closed before strWriter is read, so all buffered XML
                // has reached the string.
                xmlWriter.Flush();
                xmlWriter.Close();


                strReturn = strWriter.ToString();
                
                strWriter.Close();
                strWriter.Dispose();

                return strReturn;
            }
            catch (Exception objEx)
            {
                cErrorLog.WriteLog("cXMLUtility", "GetXMLStringFromObject", objEx.Message);
            }

            return strReturn;
        }

        public object ParseObjectFromXMLString(string strXML,Type objType)
        {
            object objReturn = null;
            MemoryStream memStream = null;

            XmlSerializer objSerializer = null;
            // Null or empty input returns null before any stream is opened or serializer built.
            if (strXML == null || strXML.Length <= 0)
            {
                return null;
            }

            try
            {
                memStream = new MemoryStream(Encoding.UTF8.GetBytes(strXML));
                
                objSerializer = GetSerializer(objType);

               // The result is typed as object, so callers cast it to objType themselves.
               objReturn = objSerializer.Deserialize(memStream);
                
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("cXMLUtility", "ParseObjectFromXMLString", ex.Message);
            }
            

            finally
            {

                memStream.Close();
                memStream.Dispose();
            }

            return objReturn;
        }

        
    }

   
}
