/*
 * Decides whether the current device matches a configured device spec. The low-memory and
 * high-memory specs are exact opposites of IsLowMemoryDevice.
 */
using UnityEngine;

public class DeviceHelper
{
    public static bool MeetsDeviceSpec(AppConfigVars.DeviceSpec deviceSpec)
    {
        switch(deviceSpec)
        {
            case AppConfigVars.DeviceSpec.NoDevices:
                return false;

            case AppConfigVars.DeviceSpec.LowMemoryDevices:
                return TORRIFENUtilities.IsLowMemoryDevice();

            case AppConfigVars.DeviceSpec.HighMemoryDevices:
                return !TORRIFENUtilities.IsLowMemoryDevice();

            case AppConfigVars.DeviceSpec.AllDevices:
                return true;

            default:
                // An unknown spec is logged and treated as not met.
                DebugUtils.LogError("Unknown device spec: " + deviceSpec);
                break;
        }

        return false;
    }
}
