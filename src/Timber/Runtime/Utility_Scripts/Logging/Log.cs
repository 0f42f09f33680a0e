/*
 * Builds up a text log in which each appended line passes through an ILogFormatter into a
 * StringBuilder. OnLogUpdated receives the log after every append or clear. The default formatter
 * returns text unchanged, while TimeStampLogFormatter adds a prefix, so "Hi" with the stamp 12:00
 * becomes "[12:00] - Hi".
 */
using System;
using System.Text;
using Random = System.Random;

namespace Norvonor.Logging
{
    public class Log
    {
        private StringBuilder _baseLog;
        private ILogFormatter _formatter;
        private Action<Log>   _onLogUpdated;

        public Action<Log> OnLogUpdated
        {
            get => _onLogUpdated;
            set => _onLogUpdated = value;
        }

        public Log()
        {
            _baseLog   = new StringBuilder();
            _formatter = new LogFormatter();
        }
        
        /// <summary>
        /// The formatter must not be null, because AppendLine calls it without a check.
        /// </summary>
        public Log(ILogFormatter logFormatter)
        {
            _baseLog   = new StringBuilder();
            _formatter = logFormatter;
        }

        public string GetLog()
        {
            return _baseLog.ToString();
        }

        public void AppendLine(string line)
        {
            var outLine = _formatter.FormatMessage(line);
            _baseLog.AppendLine(outLine);
            // Subscribers receive the whole Log and can read its text through GetLog.
            _onLogUpdated?.Invoke(this);
        }
        
        public void Clear()
        {
            _baseLog.Clear();
            _onLogUpdated?.Invoke(this);
        }
    }

    public class LogFormatter : ILogFormatter
    {
        public virtual string FormatMessage(string inMessage)
        {
            return inMessage;
        }
    }

    public class TimeStampLogFormatter : ILogFormatter
    {
        private ITimeProvider _timeProvider;

        public TimeStampLogFormatter(ITimeProvider timeProvider)
        {
            _timeProvider = timeProvider;
        }

        public string FormatMessage(string inMessage)
        {
            return $"[{_timeProvider.GetTimeStamp()}] - {inMessage}";
        }
    }
}
