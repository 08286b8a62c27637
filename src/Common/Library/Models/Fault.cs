/*
 * Data shape for a fault, holding a code and a message string.
 */
namespace Common.Library.Models
{
    public class Fault
    {
        public string faultCode { get; set; }
        public string faultString { get; set; }
    }
}
