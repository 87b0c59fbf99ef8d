// Stand-in for UnityEngine.Debug: the log prints to the console, as the player's log would.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Where log lines go; the console unless the host points it elsewhere.</summary>
        public static Action<string> output = Console.WriteLine;

        public static void Log(object message) => Write("", message);
        /// <summary>
        /// The context is ignored in this stub; Unity uses it to link the message to that object in
        /// the Editor console.
        /// </summary>
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);

        public static void LogException(Exception exception)
        {
            Write("Exception: ", exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            Write("Exception: ", exception);
        }

        public static void Assert(bool condition)
        {
            if (!condition) Write("Assertion failed", "");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Write("Assertion failed: ", message);
        }

        /// <summary>
        /// Draws nothing in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        private static void Write(string prefix, object message)
        {
            output(prefix + (message ?? "Null"));
        }
    }
}
