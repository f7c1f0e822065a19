namespace Micro.Pi.Interfaces
{
    /// <summary>
    /// What the platform head tells of the app and the device.
    /// </summary>
    public interface IDevice
    {
        string PackageName { get; }

        string DeviceId { get; }

        string Model { get; }

        string Version { get; }

        string AppName { get; }

        string AppVersion { get; }
    }
}
