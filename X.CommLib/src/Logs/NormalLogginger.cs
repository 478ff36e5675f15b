using System;
using X.CommLib.Threader;

namespace X.CommLib.Logs
{
    public delegate void LoggingEventHandler(object sender, LoggingEventArgs e);

    public interface IWorkLoggingInterface
    {
        event LoggingEventHandler OnLogginEvent;
    }

    /// <summary>
    /// Base of the classes that report their work through OnLogginEvent.
    /// </summary>
    public class NormalLogginger : IWorkLoggingInterface
    {
        public event LoggingEventHandler OnLogginEvent;

        public void PostLoggingMessage(string message, Exception error = null)
        {
            PostLoggingMessage(new LoggingEventArgs(message, error));
        }

        public void PostLoggingMessage(LoggingEventArgs args)
        {
            OnLogginEvent?.Invoke(this, args);
        }
    }

    public class SettingChangedEventArge : EventArgs
    {
    }
}
