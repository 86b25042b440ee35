/*
 * Plain record pairing a country Name with an integer PhoneCode.
 */
namespace MobileAlert.DeviceData
{
    public class Country
    {
        public string Name { get; set; }

        public int PhoneCode { get; set; }
    }
}
