/*
 * Client for a remote service that builds request URLs under a base address and parses the XML
 * replies into typed objects. The constructor reads a product name and an optional service URL
 * from Settings.ini beside the executing assembly, and uses them to pick the base address. Each
 * public call appends its arguments as path segments, and several also append the machine's MAC
 * address. It sends the URL through GetRequest or PostRequest, rewrites the expected opening tag
 * without its attributes, and hands the text to cXMLUtility for deserialization. PostRequest
 * records failures in the shared m_ErrorReason field, so callers read ErrorReason right after each
 * call. The request methods log exceptions through cErrorLog and return null, empty or zero
 * instead of throwing.
 */
using Common;

using System;
using System.Net;
using System.Text;
using System.IO;
using System.Reflection;
using CommonServiceCommunication;
using System.Text.RegularExpressions;

namespace Communication
{
    public enum eProgressState
    {
        eNotStarted = 0,
        eDownloading = 1,
        eCompleted = 2,
        eAborted = 3,
        eUpToDate = 4,
        eError = 5,
        eInstallingUpdate = 6
    }

    /// <summary>
    /// Zero means success and each negative value names a kind of failure; the class stores one in
    /// m_ErrorReason and exposes it through ErrorReason.
    /// </summary>
    public enum eErrorReason
    {
        eNoError = 0,
        eInternetRequired = -2,
        eUnKnownError = -3,
        eErrorInParsing = -4
    }

    public class cWebService
    {
        /// <summary>
        /// Outcome of the most recent call that resets it. PostRequest sets it on failure and the
        /// catch blocks set eErrorInParsing, so it only means something right after a call returns.
        /// </summary>
        private eErrorReason m_ErrorReason;
        /// <summary>
        /// Filled from the ProductName key by ReadSettings; the constructor compares it without
        /// regard to case to choose the default base address.
        /// </summary>
        public string sProductName = string.Empty;

        /// <summary>
        /// Base address that every request path is appended to; it is fixed once in the
        /// constructor.
        /// </summary>
        private string sDefaultUrl = string.Empty;
        /// <summary>
        /// Optional override from the ServiceUrl key; when it is non-empty it replaces either
        /// default.
        /// </summary>
        private string sServiceUrl = string.Empty;

        /// <summary>
        /// ReadSettings has to run first because both the product-name comparison and the override
        /// below depend on the fields it fills. The override is applied last, so a configured
        /// ServiceUrl wins whatever the product name is.
        /// </summary>
        public cWebService()
        {
            ReadSettings();

            // ToUpper makes the comparison case-insensitive, so any casing of that name in the
            // settings file selects the first address.
            if (sProductName.ToUpper() == "VENDOR TOTAL SECURITY")
            {
                sDefaultUrl = "https://www.vendor-corp.example/Service.svc";
            }
            else
            {
                sDefaultUrl = "https://www.vendor-av.example/Service.svc";
            }
            if (!string.IsNullOrEmpty(sServiceUrl))
            {
                sDefaultUrl = sServiceUrl;
            }
        }

        /// <summary>
        /// Looks for Settings.ini in the directory of the executing assembly, not the current
        /// working directory. Any exception, such as a missing or unreadable file, is swallowed,
        /// and the fields keep whatever they held before.
        /// </summary>
        private void ReadSettings()
        {

            string sPath = string.Empty;
            try
            {
                sPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                IniFile MyIni = new IniFile(Path.Combine(sPath, "Settings.ini"));
                sProductName = MyIni.Read("ProductName", null);
                sServiceUrl = MyIni.Read("ServiceUrl", null);
                MyIni = null;
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Read this after a request method returns to tell success apart from a network failure
        /// (eInternetRequired), an unexpected request error (eUnKnownError) and a failed parse
        /// (eErrorInParsing).
        /// </summary>
        public eErrorReason ErrorReason
        {
            set { m_ErrorReason = value; }
            get { return m_ErrorReason; }
        }

        /// <summary>
        /// Uses GET rather than POST, so ErrorReason is neither reset nor updated here. Returns the
        /// version text and writes the download address into sDownloadAppURL; if the request or the
        /// parse fails, the version is empty and sDownloadAppURL keeps the caller's value.
        /// </summary>
        public string GetAppVersion(ref string sDownloadAppURL)
        {
            string sApplicationVersion = string.Empty;
            cXMLUtility cXMLUtilityObj = null;
            cAppVersion cAppVersionObj = null;
            string sURL = string.Empty;
            string result = string.Empty;

            try
            {
                sURL = sDefaultUrl + "/getappversion";
                result = GetRequest(sURL);
                if (!string.IsNullOrEmpty(result))
                {
                    // The lazy group stops at the first '>', so an opening tag such as
                    // <cAppVersion a="1"> becomes a bare <cAppVersion> and the parser sees the
                    // element without its attributes.
                    result = Regex.Replace(result, "<cAppVersion(.*?)>", "<cAppVersion>", RegexOptions.IgnoreCase);
                }

                // An empty reply is still passed to the parser; any exception it throws lands in
                // the catch, and the method returns an empty version.
                cXMLUtilityObj = new cXMLUtility();
                cAppVersionObj = (cAppVersion)cXMLUtilityObj.ParseObjectFromXMLString(result, typeof(cAppVersion));

                sApplicationVersion = cAppVersionObj.Version;
                sDownloadAppURL = cAppVersionObj.URL;
            }
            catch (System.Exception expObj)
            {
                cErrorLog.WriteLog("cWebService", "GetAppVersion", expObj.Message);
            }
            finally
            {
                if (cXMLUtilityObj != null)
                {
                    cXMLUtilityObj = null;
                }
                if (cAppVersionObj != null)
                {
                    cAppVersionObj = null;
                }
            }
            return sApplicationVersion;
        }

        /// <summary>
        /// Sends a trial request when no product key is given and an activation request otherwise,
        /// both keyed by the MAC address. nError is written only after the reply parses, so a
        /// failed call leaves the caller's value in place. Any logged exception makes the method
        /// return 0.
        /// </summary>
        public Int64 GetRemainningDays(string sProductkey, ref int nError)
        {
            Int64 nReminningDays = 0;
            cHardwareInfo cHardwareInfoObj = null;
            cXMLUtility cXMLUtilityObj = null;
            cProductInfo cProductInfoObj = null;
            string sURL = string.Empty;
            string sResult = string.Empty;

            try
            {
                cHardwareInfoObj = new cHardwareInfo();
                string sMacAddress = cHardwareInfoObj.GetMacAddress();

                // A null or empty key selects the trial path; unlike GetData, the key is not
                // replaced with a placeholder.
                if (string.IsNullOrEmpty(sProductkey))
                {
                    sURL = sDefaultUrl + "/trial/macaddress=" + sMacAddress;
                }
                else
                {
                    sURL = sDefaultUrl + "/activation/macaddress=" + sMacAddress + "/productkey=" + sProductkey;
                }

                sResult = PostRequest(sURL);
                if (!string.IsNullOrEmpty(sResult))
                {
                    sResult = Regex.Replace(sResult, "<cProductInfo(.*?)>", "<cProductInfo>", RegexOptions.IgnoreCase);
                }

                cXMLUtilityObj = new cXMLUtility();
                cProductInfoObj = (cProductInfo)cXMLUtilityObj.ParseObjectFromXMLString(sResult, typeof(cProductInfo));
                nError = cProductInfoObj.Error;

                // Both dates are tick counts, so their difference converts straight to a TimeSpan.
                // Example: 864,000,000,000 ticks make one day; with 30 license days and a 10.5-day
                // gap, Days truncates to 10 and 20 is returned. The result goes negative once the
                // gap exceeds the license days.
                Int64 nRemaningTicks = cProductInfoObj.TodayDate - cProductInfoObj.DBDate;
                TimeSpan RemaningSpan = TimeSpan.FromTicks(nRemaningTicks);
                nReminningDays = cProductInfoObj.LicenseDays - RemaningSpan.Days;                
            }
            catch (System.Exception exObj)
            {
                cErrorLog.WriteLog("cWebService", "GetRemainningDays", exObj.Message);
            }
            finally
            {
                if (cHardwareInfoObj != null)
                {
                    cHardwareInfoObj = null;
                }
                if (cXMLUtilityObj != null)
                {
                    cXMLUtilityObj = null;
                }
                if (cProductInfoObj != null)
                {
                    cProductInfoObj = null;
                }
            }
            return nReminningDays;
        }

        /// <summary>
        /// Returns the parsed product info, or null when the request fails, the parse fails or
        /// PostRequest flagged an error; ErrorReason tells these cases apart. Resetting
        /// m_ErrorReason first matters because PostRequest only ever sets it on failure, so a stale
        /// value would otherwise block parsing.
        /// </summary>
        public cProductInfo GetData(string sProductkey)
        {
            m_ErrorReason = eErrorReason.eNoError;

            cHardwareInfo cHardwareInfoObj = null;
            cXMLUtility cXMLUtilityObj = null;
            cProductInfo cProductInfoObj = null;

            string sURL = string.Empty;
            string sResult = string.Empty;

            try
            {
                cHardwareInfoObj = new cHardwareInfo();
                string sMacAddress = cHardwareInfoObj.GetMacAddress();

                // A missing key is sent as "0" so the productkey path segment is never empty.
                if (string.IsNullOrEmpty(sProductkey))
                {
                    sProductkey = "0";
                }

                // The flag is 1 for OS versions above 6.1. Version 10.0 passes the first test and
                // 6.2 or 6.3 passes the second, while 6.1 and 6.0 leave it at 0.
                int nRefOSVer = 0;
                if (Environment.OSVersion.Version.Major > 6)
                {
                    nRefOSVer = 1;
                }
                else if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor > 1)
                {
                    nRefOSVer = 1;
                }

                sURL = sDefaultUrl + "/GetData/macaddress=" + sMacAddress + "/productkey=" + sProductkey + "/win8=" + nRefOSVer;
                sResult = PostRequest(sURL);


                // Parsing is skipped when PostRequest recorded a failure; the return value stays
                // null and ErrorReason keeps the value PostRequest set.
                if (m_ErrorReason == eErrorReason.eNoError)
                {
                    if (!string.IsNullOrEmpty(sResult))
                    {
                        sResult = Regex.Replace(sResult, "<cProductInfo(.*?)>", "<cProductInfo>", RegexOptions.IgnoreCase);
                    }

                    cXMLUtilityObj = new cXMLUtility();
                    cProductInfoObj = (cProductInfo)cXMLUtilityObj.ParseObjectFromXMLString(sResult, typeof(cProductInfo));
                }
            }
            catch (System.Exception exObj)
            {
                cErrorLog.WriteLog("cWebService", "GetData", exObj.Message);
                m_ErrorReason = eErrorReason.eErrorInParsing;
            }
            finally
            {
                if (cHardwareInfoObj != null)
                {
                    cHardwareInfoObj = null;
                }
                if (cXMLUtilityObj != null)
                {
                    cXMLUtilityObj = null;
                }
            }
            return cProductInfoObj;
        }

        /// <summary>
        /// Asks for updates relative to nVersion. It returns null both on failure and when the
        /// reply marks the update list as nil, so a null result with ErrorReason still eNoError
        /// means there was nothing to parse.
        /// </summary>
        public cUpdate GetDBUpdates(int nVersion)
        {
            m_ErrorReason = eErrorReason.eNoError;
            cXMLUtility cXMLUtilityObj = null;
            cUpdate cUpdateObj = null;
            string sURL = string.Empty;
            string sResult = string.Empty;

            try
            {
                sURL = sDefaultUrl + "/GetDbUpdate/" + nVersion.ToString();
                sResult = PostRequest(sURL);

                if (m_ErrorReason == eErrorReason.eNoError)
                {
                    if (!string.IsNullOrEmpty(sResult))
                    {
                        // The space in the pattern means only a tag with attributes is rewritten;
                        // a bare <cUpdate>, or a longer name such as <cUpdateItem>, is left alone.
                        sResult = Regex.Replace(sResult, "<cUpdate[ ](.*?)>", "<cUpdate>", RegexOptions.IgnoreCase);
                    }

                    // Regex.Match never returns null, and with no match its Value is empty.
                    // Parsing therefore happens only when no updatelist tag opens with an i:nil
                    // attribute. Example: <updatelist i:nil="true"/> matches, and the method
                    // returns null.
                    Match match = Regex.Match(sResult, "<updatelist[ ]{1,}i:nil", RegexOptions.IgnoreCase);
                    if (match != null && string.IsNullOrEmpty(match.Value))
                    {
                        cXMLUtilityObj = new cXMLUtility();
                        cUpdateObj = (cUpdate)cXMLUtilityObj.ParseObjectFromXMLString(sResult, typeof(cUpdate));
                    }
                }
            }
            catch (System.Exception exObj)
            {
                cErrorLog.WriteLog("cWebService", "GetDBUpdates", exObj.Message);
                m_ErrorReason = eErrorReason.eErrorInParsing;
            }
            finally
            {
                if (cXMLUtilityObj != null)
                {
                    cXMLUtilityObj = null;
                }
            }
            return cUpdateObj;
        }

        /// <summary>
        /// Each argument becomes a Name=value path segment in this fixed order, and the URL is sent
        /// as built. The reply is parsed into cRegister only if PostRequest reported no failure.
        /// </summary>
        public cRegister Register(string BoxkeyNo,string Name,string Country,string State,string District,string City,string Email,string Mobile,string Phone, string LicenseType)
        {
            m_ErrorReason = eErrorReason.eNoError;
            cXMLUtility cXMLUtilityObj = null;
            cRegister resData = null;
            string sURL = string.Empty;
            string sResult = string.Empty;

            try
            {
                sURL = sDefaultUrl + "/Register/BoxkeyNo="  + BoxkeyNo + "/Name=" + Name + "/Country=" + Country + "/State="
                    + State + "/District=" + District + "/City=" + City + "/Email=" + Email + "/Mobile=" + Mobile + "/Phone=" + Phone + "/LicenseType=" + LicenseType;
                sResult = PostRequest(sURL);

                if (m_ErrorReason == eErrorReason.eNoError)
                {
                    if (!string.IsNullOrEmpty(sResult))
                    {
                        sResult = Regex.Replace(sResult, "<cRegister[ ](.*?)>", "<cRegister>", RegexOptions.IgnoreCase);
                    }

                    cXMLUtilityObj = new cXMLUtility();
                    resData = (cRegister)cXMLUtilityObj.ParseObjectFromXMLString(sResult, typeof(cRegister));
                }
            }
            catch (System.Exception exObj)
            {
                cErrorLog.WriteLog("cWebService", "Register", exObj.Message);
                m_ErrorReason = eErrorReason.eErrorInParsing;
            }
            finally
            {
                if (cXMLUtilityObj != null)
                {
                    cXMLUtilityObj = null;
                }
            }
            return resData;
        }

        /// <summary>
        /// Follows the same request flow as Register, but without a box key. The reply is
        /// deserialized as a string and returned, and it stays empty on any failure.
        /// </summary>
        public string UserRegister(string Name, string Country, string State, string District, string City, string Email, string Mobile, string Phone, string LicenseType)
        {
            string sKey = string.Empty;
            m_ErrorReason = eErrorReason.eNoError;
            cXMLUtility cXMLUtilityObj = null;
            string sURL = string.Empty;
            string sResult = string.Empty;

            try
            {
                sURL = sDefaultUrl + "/UserRegister/Name=" + Name + "/Country=" + Country + "/State="
                    + State + "/District=" + District + "/City=" + City + "/Email=" + Email + "/Mobile=" + Mobile + "/Phone=" + Phone + "/LicenseType=" + LicenseType;
                sResult = PostRequest(sURL);

                if (m_ErrorReason == eErrorReason.eNoError)
                {
                    if (!string.IsNullOrEmpty(sResult))
                    {
                        // Rewrites a <string ...> opening tag that has attributes to a bare
                        // <string> before it is deserialized as type string.
                        sResult = Regex.Replace(sResult, "<string[ ](.*?)>", "<string>", RegexOptions.IgnoreCase);
                    }

                    cXMLUtilityObj = new cXMLUtility();
                    sKey = (string)cXMLUtilityObj.ParseObjectFromXMLString(sResult, typeof(string));
                }
            }
            catch (System.Exception exObj)
            {
                cErrorLog.WriteLog("cWebService", "UserRegister", exObj.Message);
                m_ErrorReason = eErrorReason.eErrorInParsing;
            }
            finally
            {
                if (cXMLUtilityObj != null)
                {
                    cXMLUtilityObj = null;
                }
            }
            return sKey;
        }

        /// <summary>
        /// Extends the registration request with last name, dealer code and secret key, and appends
        /// the machine's MAC address as the final segment; returns null on failure.
        /// </summary>
        public cRegister UserRegister_1(string Name,string LName, string Country, string State, string District, string City, string Email, string Mobile, string DlrCode, string LicenseType,string SecretKey)
        {
            cRegister resData = null;
            m_ErrorReason = eErrorReason.eNoError;
            cXMLUtility cXMLUtilityObj = null;
            string sURL = string.Empty;
            string sResult = string.Empty;

            cHardwareInfo cHardwareInfoObj = null;

            try
            {
                cHardwareInfoObj = new cHardwareInfo();
                string sMacAddress = cHardwareInfoObj.GetMacAddress();


                sURL = sDefaultUrl + "/UserRegister_1/Name=" + Name + "/LName=" + LName + "/Country=" + Country + "/State="
                    + State + "/District=" + District + "/City=" + City + "/Email=" + Email + "/Mobile=" + Mobile + "/DealerCode=" + DlrCode + "/LicenseType=" + LicenseType + "/SecretKey=" + SecretKey + "/MacAddress=" + sMacAddress;
                sResult = PostRequest(sURL);

                if (m_ErrorReason == eErrorReason.eNoError)
                {
                    if (!string.IsNullOrEmpty(sResult))
                    {
                        sResult = Regex.Replace(sResult, "<cRegister[ ](.*?)>", "<cRegister>", RegexOptions.IgnoreCase);
                    }

                    cXMLUtilityObj = new cXMLUtility();
                    resData = (cRegister)cXMLUtilityObj.ParseObjectFromXMLString(sResult, typeof(cRegister));

                }
            }
            catch (System.Exception exObj)
            {
                cErrorLog.WriteLog("cWebService", "UserRegister_1", exObj.Message);
                m_ErrorReason = eErrorReason.eErrorInParsing;
            }
            finally
            {
                if (cXMLUtilityObj != null)
                {
                    cXMLUtilityObj = null;
                }
            }
            return resData;
        }

        /// <summary>
        /// Looks up a box key and returns its cRegister data, or null when the request or the parse
        /// fails.
        /// </summary>
        public cRegister CheckBoxkey(string BoxkeyNo)
        {
            
            m_ErrorReason = eErrorReason.eNoError;
            cXMLUtility cXMLUtilityObj = null;
            cRegister resData = null;
            string sURL = string.Empty;
            string sResult = string.Empty;

            try
            {
                sURL = sDefaultUrl + "/CheckBoxkey/BoxkeyNo=" + BoxkeyNo;
                sResult = PostRequest(sURL);

                if (m_ErrorReason == eErrorReason.eNoError)
                {
                    if (!string.IsNullOrEmpty(sResult))
                    {
                        sResult = Regex.Replace(sResult, "<cRegister[ ](.*?)>", "<cRegister>", RegexOptions.IgnoreCase);
                    }

                    cXMLUtilityObj = new cXMLUtility();
                    resData = (cRegister)cXMLUtilityObj.ParseObjectFromXMLString(sResult, typeof(cRegister));
                }
            }
            catch (System.Exception exObj)
            {
                cErrorLog.WriteLog("cWebService", "CheckBoxkey", exObj.Message);
                m_ErrorReason = eErrorReason.eErrorInParsing;
            }
            finally
            {
                if (cXMLUtilityObj != null)
                {
                    cXMLUtilityObj = null;
                }
            }
            return resData;
        }

        /// <summary>
        /// Works like CheckBoxkey but also sends the MAC address and parses the cRegisterDtl reply
        /// type.
        /// </summary>
        public cRegisterDtl CheckBoxkey_1(string BoxkeyNo)
        {
            m_ErrorReason = eErrorReason.eNoError;
            cXMLUtility cXMLUtilityObj = null;
            cRegisterDtl resData = null;
            string sURL = string.Empty;
            string sResult = string.Empty;
            cHardwareInfo cHardwareInfoObj = null;

            try
            {
                cHardwareInfoObj = new cHardwareInfo();
                string sMacAddress = cHardwareInfoObj.GetMacAddress();


                sURL = sDefaultUrl + "/CheckBoxkey_1/BoxkeyNo=" + BoxkeyNo+"/MacAddress="+sMacAddress;
                sResult = PostRequest(sURL);

                if (m_ErrorReason == eErrorReason.eNoError)
                {
                    if (!string.IsNullOrEmpty(sResult))
                    {
                        sResult = Regex.Replace(sResult, "<cRegisterDtl[ ](.*?)>", "<cRegisterDtl>", RegexOptions.IgnoreCase);
                    }

                    cXMLUtilityObj = new cXMLUtility();
                    resData = (cRegisterDtl)cXMLUtilityObj.ParseObjectFromXMLString(sResult, typeof(cRegisterDtl));
                }
            }
            catch (System.Exception exObj)
            {
                cErrorLog.WriteLog("cWebService", "CheckBoxkey", exObj.Message);
                m_ErrorReason = eErrorReason.eErrorInParsing;
            }
            finally
            {
                if (cXMLUtilityObj != null)
                {
                    cXMLUtilityObj = null;
                }
            }
            return resData;
        }

        /// <summary>
        /// Fetches news and contact details by GET. It copies them into the four ref arguments only
        /// when the reply parses to a non-null cNews; otherwise each argument keeps the caller's
        /// value. ErrorReason is not touched.
        /// </summary>
        public void GetNews(ref string sNewsTitle, ref string sNewsURL, ref string sTollFreeNo, ref string sEmailAddress)
        {
            cXMLUtility cXMLUtilityObj = null;
            cNews cNewsObj = null;
            string sURL = string.Empty;
            string sResult = string.Empty;

            try
            {
                sURL = sDefaultUrl + "/getNews";
                sResult = GetRequest(sURL);
                if(!string.IsNullOrEmpty(sResult))
                {
                     sResult = Regex.Replace(sResult, "<cNews(.*?)>", "<cNews>", RegexOptions.IgnoreCase);
                }

                // Prevents parsing an empty body, which GetRequest returns after any failure.
                if (!string.IsNullOrEmpty(sResult))
                {
                    cXMLUtilityObj = new cXMLUtility();
                    cNewsObj = (cNews)cXMLUtilityObj.ParseObjectFromXMLString(sResult, typeof(cNews));
                    if (cNewsObj != null)
                    {
                        sNewsTitle = cNewsObj.NewsTitle;
                        sNewsURL = cNewsObj.NewsURL;
                        sTollFreeNo = cNewsObj.TollFreeNo;
                        sEmailAddress = cNewsObj.EmailAddress;
                    }
                }
            }
            catch (System.Exception exObj)
            {
                cErrorLog.WriteLog("cWebService", "GetNews", exObj.Message);
            }
            finally
            {
                if (cXMLUtilityObj != null)
                {
                    cXMLUtilityObj = null;
                }
                if (cNewsObj != null)
                {
                    cNewsObj = null;
                }
            }
        }

        /// <summary>
        /// Requests the registration key for an email address and this machine's MAC address;
        /// returns null on failure, with ErrorReason saying why.
        /// </summary>
        public cGetRegistrationKey GetRegistrationKey(string cEmailId)
        {
            m_ErrorReason = eErrorReason.eNoError;
            cXMLUtility cXMLUtilityObj = null;
            cGetRegistrationKey resData = null;
            cHardwareInfo cHardwareInfoObj = null;
            string sURL = string.Empty;
            string sResult = string.Empty;

            try
            {
                
                cHardwareInfoObj = new cHardwareInfo();
                string sMacAddress = cHardwareInfoObj.GetMacAddress();

                sURL = sDefaultUrl + "/GetRegistrationKey/emailid=" + cEmailId + "/macid=" + sMacAddress;

                sResult = PostRequest(sURL);
                
                if (m_ErrorReason == eErrorReason.eNoError)
                {
                    if (!string.IsNullOrEmpty(sResult))
                    {
                        sResult = Regex.Replace(sResult, "<cGetRegistrationKey[ ](.*?)>", "<cGetRegistrationKey>", RegexOptions.IgnoreCase);
                    }

                    cXMLUtilityObj = new cXMLUtility();
                    resData = (cGetRegistrationKey)cXMLUtilityObj.ParseObjectFromXMLString(sResult, typeof(cGetRegistrationKey));
                }
            }
            catch (System.Exception exObj)
            {
                cErrorLog.WriteLog("cWebService", "GetRegistrationKey", exObj.Message);
                m_ErrorReason = eErrorReason.eErrorInParsing;
            }
            finally
            {
                if (cHardwareInfoObj != null)
                {
                    cHardwareInfoObj = null;
                }
                if (cXMLUtilityObj != null)
                {
                    cXMLUtilityObj = null;
                }
            }
            return resData;
        }

        /// <summary>
        /// Plain GET that returns the whole body as text, or an empty string after logging any
        /// exception. The finally block closes the response and the reader whether or not the read
        /// succeeded.
        /// </summary>
        private string GetRequest(string sURL)
        {
            string sContent = string.Empty;
            HttpWebRequest req = null;
            System.Net.WebResponse resp = null;
            StreamReader sr = null;

            try
            {
                req = (HttpWebRequest)WebRequest.Create(sURL);
                resp = req.GetResponse();
                sr = new StreamReader(resp.GetResponseStream());
                sContent = sr.ReadToEnd();
            }
            catch (System.Exception expObj)
            {
                cErrorLog.WriteLog("cWebService", "GetRequest", expObj.Message);
            }
            finally
            {
                if (req != null)
                {
                    req = null;
                }
                if (resp != null)
                {
                    resp.Close();
                    resp = null;
                }
                if (sr != null)
                {
                    sr.Close();
                    sr = null;
                }
            }
            return sContent;
        }

        /// <summary>
        /// Sends a POST to sURL whose form-encoded body is the ASCII bytes of the URL itself, so
        /// every argument travels in both the path and the body. A WebException, which covers
        /// connection failures and error status codes, maps to eInternetRequired, and any other
        /// exception maps to eUnKnownError. Success leaves m_ErrorReason untouched, which is why
        /// callers reset it before calling.
        /// </summary>
        private string PostRequest(string sURL)
        {
            string sResponseText = string.Empty;
            WebResponse myResp = null;
            StreamReader responSr = null;
            WebRequest wrPOSTURL = null;

            Stream SendStream = null;

            try
            {
                byte[] lbPostBuffer = System.Text.Encoding.ASCII.GetBytes(sURL);

                wrPOSTURL = WebRequest.Create(sURL);

                

                wrPOSTURL.ContentType = "application/x-www-form-urlencoded";
                wrPOSTURL.Method = "POST";

                // ContentLength has to be set before GetRequestStream, because the request headers
                // are fixed once the stream is opened.
                wrPOSTURL.ContentLength = lbPostBuffer.Length;
                SendStream = wrPOSTURL.GetRequestStream();
                SendStream.Write(lbPostBuffer, 0, lbPostBuffer.Length);
                // Closing the request stream completes the body before GetResponse waits for the
                // reply.
                SendStream.Close();


                myResp = wrPOSTURL.GetResponse();
                responSr = new StreamReader(myResp.GetResponseStream());
                sResponseText = responSr.ReadToEnd();
            }
            catch (WebException exObj)
            {
                m_ErrorReason = eErrorReason.eInternetRequired;
                cErrorLog.WriteLog("cWebService WebException", "PostRequest", exObj.Message);
            }
            catch (System.Exception expObj)
            {
                m_ErrorReason = eErrorReason.eUnKnownError;
                cErrorLog.WriteLog("cWebService", "PostRequest", expObj.Message);
            }
            finally
            {
                if (wrPOSTURL != null)
                {
                    wrPOSTURL = null;
                }
                if (myResp != null)
                {
                    myResp.Close();
                    myResp = null;
                }
                if (responSr != null)
                {
                    responSr.Close();
                    responSr = null;
                }
                // On the success path the stream is already closed; closing it here covers an
                // exception thrown during the write.
                if (SendStream != null)
                {
                    SendStream.Close();
                    SendStream = null;
                }

                // This check runs after every outcome. A body containing the text EQUIV=Expires is
                // flagged as eInternetRequired even though the request returned. The body is still
                // returned, but callers that check ErrorReason skip parsing it.
                if (sResponseText.Contains("EQUIV=Expires"))
                {
                    m_ErrorReason = eErrorReason.eInternetRequired;
                }
            }
            return sResponseText;
        }

    }
}
