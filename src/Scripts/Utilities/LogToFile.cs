/*
 * Replaces Unity's log handler with one that appends each formatted message and exception to a
 * text file under Application.persistentDataPath/logs. It then forwards the same call to the
 * handler it replaced, so console output continues. When appendDate is true, a minute-precision
 * timestamp is added to the file name. Instances created within the same minute therefore share a
 * file, while those without the date always append to wobj_log.txt.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace Norvonor.LPEngine.Utilities
{
    public class LogToFile : ILogHandler
    {
        const string FILE_NAME = "wobj_log";
        const string EXTENSION = ".txt";
        const string FOLDER_NAME = "logs";

        private ILogHandler _defaultHandler;
        private string _date = "";

        public LogToFile(bool appendDate)
        {
            if (appendDate)
            {
                _date = "_" + GetDateString();
            }

            // The previous handler has to be captured before this instance installs itself.
            // Otherwise forwarding would call back into this object.
            _defaultHandler = Debug.unityLogger.logHandler;
            Debug.unityLogger.logHandler = this;

            var sb = new StringBuilder();
            sb.AppendLine("---------------------------------------------");
            sb.AppendLine("");
            sb.AppendFormat("NEW LOG - {0}", System.DateTime.Now.ToString("u"));
            sb.AppendLine("---------------------------------------------");

            Log(sb.ToString());
        }

        public void Log(string message)
        {
            string path = GetDirectoryPath();

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // The file is opened and closed for every message, so each line is written out
            // immediately. The folder check on each call recreates a deleted logs folder.
            using (StreamWriter sw = File.AppendText(GetFullPath()))
            {
                sw.WriteLine(message);
                sw.Close();
            }
        }

        private string GetDateString()
        {
            return System.DateTime.Now.ToString("yyyyMMdd_HHmm");
        }

        private string GetDirectoryPath()
        {
            return $"{Application.persistentDataPath}/{FOLDER_NAME}/";
        }

        private string GetFileName()
        {
            return $"{FILE_NAME}{_date}{EXTENSION}";
        }

        private string GetFullPath()
        {
            return $"{GetDirectoryPath()}{GetFileName()}";
        }

        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            // The formatted text is used only for the file. The previous handler receives the
            // original format string and arguments unchanged.
            var message = string.Format(format, args);

            Log(message);

            _defaultHandler.LogFormat(logType, context, format, args);
        }

        public void LogException(System.Exception exception, Object context)
        {
            Log(exception.ToString());

            _defaultHandler.LogException(exception, context);
        }
    }
}
