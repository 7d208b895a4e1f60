using UnityEngine;

namespace Script.Services
{
    /// <summary>
    /// Common Interface for Loggers
    /// </summary>
    public interface ILogger
    {

        void Log(string message);

    }
}
