// Stand-in for the SCADA host's driver contract: only the members that the driver and the example host use.
using System.Windows.Forms;

namespace ATDriver_Server
{
    public enum ATDriverTypes
    {
        TCPIP,
    }

    public enum ErrorCodes
    {
        Good,
    }

    public class SendPack
    {
        public string ChannelAddress { get; set; }
        public string DeviceID { get; set; }
        public string TagAddress { get; set; }
        public string TagType { get; set; }
        public string Value { get; set; }
    }

    public interface IATDriver
    {
        ATDriverTypes ATDriverType { get; }
        string DeviceName { get; set; }
        string DeviceID { get; set; }
        string TagName { get; set; }
        string TagAddress { get; set; }
        string TagType { get; set; }
        string DeviceNameDesignMode { get; set; }
        string DeviceIDDesignMode { get; set; }
        string TagNameDesignMode { get; set; }
        string TagAddressDesignMode { get; set; }
        string TagTypeDesignMode { get; set; }
        UserControl ctlChannelAddress { get; }
        UserControl ctlDeviceDesign { get; }
        UserControl ctlTagDesign { get; }
        SendPack Read();
        string Write(SendPack sb);
        bool Disconnect();
    }
}
