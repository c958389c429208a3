// Stand-in for the maker's ZALNERO.Common.Logic.Tools.AutoDispose (library not in this repository).
using System;

namespace ZALNERO.Common.Logic.Tools
{
    /// <summary>
    /// Program-wide cleanup: finalizes whatever was left undisposed when the program or a main window ends.
    /// </summary>
    public static class AutoDispose
    {
        public static void InitializeAutoDispose()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Cleanup();
        }

        public static void Cleanup()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
