/*
 * Lazily creates one shared Logger and writes each message to the Unity console, prefixed with the
 * unscaled time since startup, as in "12.5: loaded".
 */
using UnityEngine;

namespace Script.Services
{
    public class Logger : ILogger
    {
        private static Logger _instance;
        private System.Text.StringBuilder _stringBuilder;

        private Logger()
        {
            _stringBuilder = new System.Text.StringBuilder();
        }

        public static Logger Create()
        {
            return _instance ??= new Logger();
        }

        public void Log(string message)
        {
            _stringBuilder.Append(Time.unscaledTime);
            _stringBuilder.Append(": ");
            _stringBuilder.Append(message);
            
            // One builder is reused for every call, so it is cleared after each message.
            Debug.Log(_stringBuilder);
            _stringBuilder.Clear();
        }
    }
}
