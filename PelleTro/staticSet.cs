/*
 * Holds two process-wide flags, both false until other code sets them.
 */
using System.Net.Sockets;
using ICSharpCode.SharpZipLib.Zip;

namespace PelleTro
{
    internal static class staticSet
    {
        public static bool ExitBackDatabase = false;
        public static bool AutoRunUpdate = false;
    }
}
