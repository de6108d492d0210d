// Stand-in for the namespace of a plugin the game names in `using` lines but takes nothing from (Cloner_Device).

namespace Cloner_Device
{
    // Only makes the namespace visible to the game's assembly, so `using Cloner_Device;` resolves.
    public static class ClonerDeviceAnchor
    {
    }
}
