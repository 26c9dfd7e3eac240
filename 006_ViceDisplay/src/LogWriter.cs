/*
 * Appends each exception with a timestamp to ViceDisplayErr.log in the program folder; errors
 * while writing are ignored.
 */
using System;
using System.IO;

namespace ViceDisplay {
	/// <summary>
	/// 错误日志
	/// </summary>
	public static class LogWriter {
		public static void WriteErrLog(Exception ex) {
			try {
				File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ViceDisplayErr.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + ex + Environment.NewLine);
			}
			catch {
			}
		}
	}
}
