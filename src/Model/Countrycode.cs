/*
 * One country entry; CodeWithPhoneCode is never set during deserialization, so it must be filled
 * in afterwards.
 */
namespace BralaRa.Model
{
    public class Countrycode
    {
        public string code { get; set; }
        public string name { get; set; }
        public string phonecode { get; set; }
        public string CodeWithPhoneCode { get; set; }
    }
}
