/*
 * A single persistent instance subscribes to Application.logMessageReceived and appends warnings,
 * errors and exceptions to a full log, with errors and exceptions, plus their stack traces, also
 * copied into a separate error log. Plain Log messages are dropped. Static getters read the
 * buffers from anywhere and return a placeholder string before any instance has woken.
 */
using System.Text;
using UnityEngine;

namespace Handelabra.Bot9.View
{
    //Holds a record of the most recent logs put out by the Unity debugger
    //Also tracks the error and exception logs separately so we can append them to a bug report
    //See http://answers.unity3d.com/questions/290299/support-link-with-log-file-that-has-detailed-info.html
    public class LogRecorder : MonoBehaviour
    {
        /// <summary>
        /// NonSerialized keeps Unity from saving these buffers; Awake creates them.
        /// </summary>
        [System.NonSerialized]
        StringBuilder _log;
        [System.NonSerialized]
        StringBuilder _errorLog;

        private static LogRecorder _instance;

        private void Awake()
        {
            // Only the first instance creates buffers, subscribes and persists across scenes;
            // later copies do nothing here.
            if (_instance == null)
            {
                Debug.Log("LogRecorder Awake");
                _instance = this;
                DontDestroyOnLoad(this.gameObject);

                _log = new StringBuilder();
                _errorLog = new StringBuilder();
                Application.logMessageReceived += LogMessageReceived;
            }
        }

        private void LogMessageReceived(string condition, string stackTrace, LogType type)
        {
            switch (type)
            {
                // Ordinary messages are not recorded, so the buffers hold only problems.
                case LogType.Log:
                    break;

                case LogType.Warning:
                    _log.AppendFormat("WARNING: {0}", condition);
                    _log.AppendLine();
                    break;

                case LogType.Error:
                    _log.AppendFormat("ERROR: {0}", condition);
                    _log.AppendLine();
                    _log.AppendLine(stackTrace);

                    _errorLog.AppendFormat("ERROR: {0}", condition);
                    _errorLog.AppendLine();
                    _errorLog.AppendLine(stackTrace);
                    break;

                case LogType.Exception:
                    _log.AppendFormat("EXCEPTION: {0}", condition);
                    _log.AppendLine();
                    _log.AppendLine(stackTrace);

                    _errorLog.AppendFormat("EXCEPTION: {0}", condition);
                    _errorLog.AppendLine();
                    _errorLog.AppendLine(stackTrace);
                    break;
            }
        }

        public static void Clear()
        {
            // Replaces only the full log; the error log keeps its contents. Needs an awakened
            // instance.
            _instance._log = new StringBuilder();
        }

        public static string GetLogText()
        {
            if (_instance != null)
            {
                return _instance._log.ToString();
            }
            else
            {
                return "LogRecorder not initialized.";
            }
        }

        public static string GetErrorLogText()
        {
            if (_instance != null)
            {
                return _instance._errorLog.ToString();
            }
            else
            {
                return "LogRecorder not initialized.";
            }
        }
    }
}
