using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using Common;

namespace ScanEngine
{
    /// <summary>
    /// Sends one message to a named pipe server and returns its answer. A message is its byte
    /// length (4 bytes, little-endian) followed by the text; the server closes the pipe without
    /// an answer when it has none.
    /// </summary>
    public class PipeClient
    {
        private string m_sPipeName;
        public Encoding MessageEncoding = Encoding.UTF8;

        public PipeClient(string sPipeName)
        {
            m_sPipeName = sPipeName;
        }

        /// <summary>
        /// Returns the answer, or an empty string when there is none or the server is not there.
        /// </summary>
        public string SendMessage(string sMessage)
        {
            try
            {
                using (NamedPipeClientStream oPipe = new NamedPipeClientStream(".", m_sPipeName, PipeDirection.InOut))
                {
                    oPipe.Connect(5000);
                    WriteMessage(oPipe, sMessage, MessageEncoding);
                    return ReadMessage(oPipe, MessageEncoding) ?? string.Empty;
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("PipeClient", "SendMessage", ex.Message);
            }
            return string.Empty;
        }

        public static void WriteMessage(Stream oStream, string sMessage, Encoding oEncoding)
        {
            byte[] arrBytes = oEncoding.GetBytes(sMessage ?? string.Empty);
            byte[] arrMessage = new byte[arrBytes.Length + 4];
            BitConverter.GetBytes(arrBytes.Length).CopyTo(arrMessage, 0);
            arrBytes.CopyTo(arrMessage, 4);
            oStream.Write(arrMessage, 0, arrMessage.Length);
            oStream.Flush();
        }

        /// <summary>
        /// Returns null when the other side closed the pipe before a whole message came.
        /// </summary>
        public static string ReadMessage(Stream oStream, Encoding oEncoding)
        {
            byte[] arrLength = ReadBytes(oStream, 4);
            byte[] arrBytes = arrLength == null ? null : ReadBytes(oStream, BitConverter.ToInt32(arrLength, 0));
            return arrBytes == null ? null : oEncoding.GetString(arrBytes);
        }

        private static byte[] ReadBytes(Stream oStream, int nCount)
        {
            byte[] arrBytes = new byte[nCount];
            for (int nRead = 0, n; nRead < nCount; nRead += n)
            {
                n = oStream.Read(arrBytes, nRead, nCount - nRead);
                if (n <= 0)
                {
                    return null;
                }
            }
            return arrBytes;
        }
    }
}
