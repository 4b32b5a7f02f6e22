/*
 * Declares three status codes with explicit values zero to two.
 */
namespace MQTT
{
    public enum LicenseCode
    {
        /// <summary>
        /// OK is also the default value of an unassigned field.
        /// </summary>
        OK = 0,
        NOTFOUND = 1,
        FAIL = 2,
    }
}
