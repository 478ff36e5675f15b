using System;

namespace X.CommLib.Threader
{
    public class LoggingEventArgs : EventArgs
    {
        public LoggingEventArgs(string message, Exception error)
        {
            Time = DateTime.Now;
            Message = message;
            Error = error;
        }

        public DateTime Time { get; }

        public string Message { get; }

        public Exception Error { get; }

        public override string ToString()
        {
            var text = $"{Time:yyyy-MM-dd HH:mm:ss} {Message}";
            return Error == null ? text : $"{text}{Environment.NewLine}{Error}";
        }
    }
}
