/*
 * Holds the LAN domain user name and password as public static, writable strings that any code can
 * read or replace at run time.
 */
using IxroVo;

namespace NSSModel
{
    public class NSSDefaultSetting
    {
        //==============================================================================//
        //                              Public Member                                   //
        //==============================================================================//
        public static string LanDomainUserName = "lan-user@example.com";
        public static string LanDomainUserPassword = "<LAN_DOMAIN_PASSWORD>";
    }
}
