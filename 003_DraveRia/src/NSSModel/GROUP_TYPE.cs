
/*
 * Group kinds: private, public or unknown, numbered 0 to 2.
 */
namespace NSSModel
{
    enum GROUP_TYPE
    {
        PRIVATE_GROUP,
        PUBLIC_GROUP,
        UNKNOWN_GROUP
    }
}
