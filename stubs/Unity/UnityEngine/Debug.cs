// Stand-in for Unity (UnityEngine core): the console, printed to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Fixed false; Unity gives true in the editor.
        /// </summary>
        public static bool isDebugBuild
        {
            get { return false; }
        }

        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("Error: " + message);
        }

        // One line on standard output as the console shows it; the stack trace goes to standard error.
        internal static void LogException(Exception exception)
        {
            Console.Out.WriteLine("Error: " + exception.GetType().Name + ": " + exception.Message);
            Console.Error.WriteLine(exception);
        }
    }
}
