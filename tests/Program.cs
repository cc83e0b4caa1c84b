using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.Tests
{
    /// <summary>Runs xunit, then leaves at once: Mono 6.8 can abort while it tears down the runner's threads.</summary>
    internal static class Program
    {
        [DllImport("libc")]
        private static extern void _exit(int aCode);

        public static int Main(string[] args)
        {
            var code = Xunit.Runner.InProc.SystemConsole.ConsoleRunner.Run(args).GetAwaiter().GetResult();
            Console.Out.Flush();
            _exit(code);
            return code;
        }
    }
}
