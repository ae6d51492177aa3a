/*
 * Installs itself as Unity's log handler on first use of the class and forwards each message and
 * exception to the previous handler. Its constructor also opens or creates error.log under the
 * persistent data path.
 */
using UnityEngine;
using System.IO;

public class Logger : ILogHandler
{
	private static Logger _instance = new Logger ();

	private FileStream m_FileStream;
	private StreamWriter m_StreamWriter;

	/// <summary>
	/// The field initializer captures the previous handler before the constructor installs this
	/// object, so forwarding never reaches itself.
	/// </summary>
	private ILogHandler m_DefaultLogHandler = Debug.logger.logHandler;

	private Logger ()
	{
		var logFilePath = Path.Combine (Application.persistentDataPath, "error.log");

		m_FileStream = new FileStream (logFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
		m_StreamWriter = new StreamWriter (m_FileStream);

		Debug.logger.logHandler = this;
	}

	public void LogFormat (LogType logType, Object context, string format, params object[] args)
	{
		m_DefaultLogHandler.LogFormat (logType, context, format, args);
	}

	public void LogException (System.Exception exception, Object context)
	{
		m_DefaultLogHandler.LogException (exception, context);
	}
}
