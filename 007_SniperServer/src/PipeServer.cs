using System;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using Common;
using ScanEngine;

namespace ServiceController
{
    /// <summary>
    /// Named pipe server: every client connection carries one message (framed as PipeClient
    /// writes it), raised through MessageReceived; the handler may answer with SendMessage, and
    /// the connection is closed when it returns.
    /// </summary>
    public class PipeServer
    {
        public class ClientDetail
        {
            public NamedPipeServerStream Pipe;
        }

        public delegate void MessageReceivedHandler(ClientDetail oClientDetail, string sMessage);

        public event MessageReceivedHandler MessageReceived;

        public string PipeName = string.Empty;
        protected Encoding m_oEncoding = Encoding.UTF8;

        public void Start()
        {
            NamedPipeServerStream oPipe = NewPipe();
            Thread oThread = new Thread(() => Listen(oPipe));
            oThread.IsBackground = true;
            oThread.Start();
        }

        public void SendMessage(string sMessage, ClientDetail oClientDetail)
        {
            PipeClient.WriteMessage(oClientDetail.Pipe, sMessage, m_oEncoding);
        }

        private NamedPipeServerStream NewPipe()
        {
            return new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
        }

        private void Listen(NamedPipeServerStream oPipe)
        {
            while (true)
            {
                try
                {
                    oPipe.WaitForConnection();
                    NamedPipeServerStream oClientPipe = oPipe;
                    oPipe = NewPipe();
                    Thread oThread = new Thread(() => Serve(oClientPipe));
                    oThread.IsBackground = true;
                    oThread.Start();
                }
                catch (Exception ex)
                {
                    cErrorLog.WriteLog("PipeServer", "Listen", ex.Message);
                    Thread.Sleep(100);
                }
            }
        }

        private void Serve(NamedPipeServerStream oPipe)
        {
            try
            {
                string sMessage = PipeClient.ReadMessage(oPipe, m_oEncoding);
                if (sMessage != null && MessageReceived != null)
                {
                    MessageReceived(new ClientDetail { Pipe = oPipe }, sMessage);
                }
            }
            catch (Exception ex)
            {
                cErrorLog.WriteLog("PipeServer", "Serve", ex.Message);
            }
            finally
            {
                oPipe.Dispose();
            }
        }
    }
}

namespace UScan
{
    /// <summary>
    /// The pipe server for the client, whose messages are UTF-16 text.
    /// </summary>
    public class PipeServerUnicode : ServiceController.PipeServer
    {
        public PipeServerUnicode()
        {
            m_oEncoding = Encoding.Unicode;
        }
    }
}
