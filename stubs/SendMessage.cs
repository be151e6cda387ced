// A small client for the README: sends each argument to SniperServer through the real PipeClient
// and prints the answer. "N|arg" goes to the scanner pipe (SniperServer), "U<path>" asks for a
// scan of <path> on the client pipe (SniperServerForClient, UTF-16).
// Run from the server's output folder: MONO_PATH=. csharp -r:ScanEngine.dll -s SendMessage.cs "1|<db folder>" ...
using System.Text;
using ScanEngine;

foreach (string sMessage in Args)
{
    bool bUnicode = sMessage.StartsWith("U");
    PipeClient oClient = new PipeClient(bUnicode ? "SniperServerForClient" : "SniperServer");
    if (bUnicode) oClient.MessageEncoding = Encoding.Unicode;
    Console.WriteLine(sMessage + " -> " + oClient.SendMessage(bUnicode ? sMessage.Substring(1) : sMessage));
}
