/*
 * Response flag for an unsubscribe; a missing value deserializes as false.
 */
namespace JallaTra.Core.Push
{
    public class UnsubscribePushDeviceResponse
    {
        public bool Success { get; set; }
    }
}
