/*
 * Response carrying the server-assigned device identifier, null when the key is absent.
 */
namespace JallaTra.Core.Push
{
    public class RegisterPushDeviceResponse
    {
        public string DeviceIdentifier { get; set; }
    }
}
