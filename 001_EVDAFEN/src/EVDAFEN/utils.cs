// The namespace the Flurry adapter and DeviceIdentity files import; they use no type from it.
namespace utils
{
}
