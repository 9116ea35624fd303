// Stand-in for the Unity engine's SystemInfo: facts about the (Android) device.
namespace UnityEngine
{
    public enum DeviceType { Handheld = 1 }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return EngineHost.deviceUniqueIdentifier; } }
        /// <summary>
        /// Fixed strings here; Unity reads these from the actual device.
        /// </summary>
        public static string deviceModel { get { return "Generic Android Device"; } }
        public static string deviceName { get { return "<unknown>"; } }
        public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
        public static DeviceType deviceType { get { return DeviceType.Handheld; } }
    }
}
