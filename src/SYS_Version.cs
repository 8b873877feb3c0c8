/*
 * Holds the release version as three bytes and as the dotted string built from them, here "2.1.0".
 */
namespace CommandModule
{
    static class SYS_Version
    {
        public const byte ReleaseVersionMajor = 2;
        public const byte ReleaseVersionMinor = 1;
        public const byte ReleaseVersionSub = 0;

        public static readonly string ReleaseVersionString = ReleaseVersionMajor + "." + ReleaseVersionMinor + "." + ReleaseVersionSub;
    }
}
