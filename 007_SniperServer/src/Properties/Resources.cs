using System.Drawing;

namespace SniperServer.Properties
{
    /// <summary>
    /// The popup's texts and images. The images are blank placeholders.
    /// </summary>
    internal static class Resources
    {
        internal static string Popup_FoundMalwareName { get { return "Threat : {0}"; } }
        internal static string Popup_FoundMalwarePath { get { return "File : {0}"; } }
        internal static string Device_found { get { return "Device found"; } }
        internal static Bitmap Popup_virus_found_icon { get { return new Bitmap(16, 16); } }
        internal static Bitmap usb_icon { get { return new Bitmap(16, 16); } }
        internal static Bitmap CloseButton { get { return new Bitmap(16, 16); } }
        internal static Bitmap button_hover { get { return new Bitmap(100, 30); } }
        internal static Bitmap btn_background { get { return new Bitmap(100, 30); } }
        internal static Bitmap CancelBuotton_hover { get { return new Bitmap(100, 30); } }
        internal static Bitmap CancelBtn_background { get { return new Bitmap(100, 30); } }
    }
}
