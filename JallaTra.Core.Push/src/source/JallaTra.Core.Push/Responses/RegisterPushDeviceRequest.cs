/*
 * Request body for registering a device, serialized with the keys applicationIdentifier and
 * deviceToken; both values are get-only and set by the constructor.
 */
namespace JallaTra.Core.Push
{
    public class RegisterPushDeviceRequest
    {
        public string ApplicationIdentifier { get; }
        public string DeviceToken { get; }

        public RegisterPushDeviceRequest(string applicationIdentifier, string deviceToken)
        {
            this.ApplicationIdentifier = applicationIdentifier;
            this.DeviceToken = deviceToken;
        }
    }
}
