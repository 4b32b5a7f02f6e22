// Stand-in for the maker's licence service, which can't be had here. It always refuses.
namespace MQTTClientPartner
{
    public class LicenseManagement
    {
        public static readonly LicenseManagement Instance = new LicenseManagement();

        public MQTT.LicenseCode Start()
        {
            return MQTT.LicenseCode.NOTFOUND;
        }
    }
}
