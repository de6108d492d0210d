// Stand-in for the namespaces of two plugins the game names in `using` lines but takes nothing from (P31, Cloner_Device).

namespace P31
{
    // Only makes the namespace visible to the game's assembly, so `using P31;` resolves.
    public static class P31Anchor
    {
    }
}

namespace Cloner_Device
{
    // Only makes the namespace visible to the game's assembly, so `using Cloner_Device;` resolves.
    public static class ClonerDeviceAnchor
    {
    }
}
