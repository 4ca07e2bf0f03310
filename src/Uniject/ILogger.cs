/*
 * Logging with plain or formatted messages at info, warning and error level; prefix can be read
 * and set.
 */
namespace Uniject {
	public interface ILogger {
		void Log(string message);
		void Log(string message, params object[] formatArgs);
		void LogWarning(string message, params object[] formatArgs);
		void LogError(string message, params object[] formatArgs);

		string prefix {
			get;
			set;
		}
	}
}
