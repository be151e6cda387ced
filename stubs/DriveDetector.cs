// Stand-in for DriveDetector, which on Windows reports drive arrival and removal from the
// WM_DEVICECHANGE messages of a window. Those messages do not exist here: RaiseDeviceArrived
// raises DeviceArrived on every live detector, as a drive arrival would.
using System;
using System.Collections.Generic;

namespace SniperServer
{
    public class DriveDetectorEventArgs : EventArgs
    {
        public string Drive = string.Empty;
        public bool Cancel;
        public bool HookQueryRemove;
    }

    public delegate void DriveDetectorEventHandler(object sender, DriveDetectorEventArgs e);

    public class DriveDetector : IDisposable
    {
        private static List<DriveDetector> m_lsDetectors = new List<DriveDetector>();

        public event DriveDetectorEventHandler DeviceArrived;
        public event DriveDetectorEventHandler DeviceRemoved;
        public event DriveDetectorEventHandler QueryRemove;

        public DriveDetector()
        {
            lock (m_lsDetectors)
            {
                m_lsDetectors.Add(this);
            }
        }

        public static void RaiseDeviceArrived(string sDrive)
        {
            List<DriveDetector> lsDetectors;
            lock (m_lsDetectors)
            {
                lsDetectors = new List<DriveDetector>(m_lsDetectors);
            }
            foreach (DriveDetector oDetector in lsDetectors)
            {
                if (oDetector.DeviceArrived != null)
                {
                    oDetector.DeviceArrived(oDetector, new DriveDetectorEventArgs { Drive = sDrive });
                }
            }
        }

        public void Dispose()
        {
            lock (m_lsDetectors)
            {
                m_lsDetectors.Remove(this);
            }
        }
    }
}
