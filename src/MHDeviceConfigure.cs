/*
 * Sorts the device into a quality tier by system memory. The tier is computed on the first call
 * and cached in a static field that later calls return.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class MHDeviceConfigure
{
    public enum DeviceLevel
    {
        NONE,
        LOW,
        MIDDLE,
        HIGH,
    }

    /// <summary>
    /// NONE means the tier is not computed yet, and assigning any other value here skips the memory
    /// check.
    /// </summary>
    public static DeviceLevel mDeviceLevel = DeviceLevel.NONE;

    public static DeviceLevel getDeviceLevel()
    {
        if (mDeviceLevel == DeviceLevel.NONE)
        {
            mDeviceLevel = getAndroidLevel();
        }

        return mDeviceLevel;
    }

    private static DeviceLevel getAndroidLevel()
    {
        DeviceLevel result;

        // Memory is in megabytes, so 512 gives LOW, 1024 MIDDLE and 2048 HIGH, while exactly 768
        // falls to MIDDLE.
        if (SystemInfo.systemMemorySize < 768)
        {
            result = DeviceLevel.LOW;
        }
        else if (SystemInfo.systemMemorySize < 1536)
        {
            result = DeviceLevel.MIDDLE;
        }
        else
        {
            result = DeviceLevel.HIGH;
        }
        return result;
    }
}
