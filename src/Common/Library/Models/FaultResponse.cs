/*
 * Wrapper that holds a single Fault under a property named fault.
 */
namespace Common.Library.Models
{
    public class FaultResponse
    {
        public Fault fault { get; set; }
    }
}
