/*
 * Steps of the dongle's connection, numbered from 0 in declared order: Wi-Fi searching, connecting
 * and connected, then server discovering, connecting and connected.
 */
namespace DraveRia
{
    public enum DongleConnectionState
    {
        kDongle_ConnectionState_Init = 0,
        kDongle_ConnectionState_WiFiSearching,
        kDongle_ConnectionState_WiFiConnecting,
        kDongle_ConnectionState_WiFiConnected,
        kDongle_ConnectionState_ServerDiscovering,
        kDongle_ConnectionState_ServerConnecting,
        kDongle_ConnectionState_ServerConnected
    }
}
