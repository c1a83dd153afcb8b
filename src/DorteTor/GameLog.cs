/*
 * Writes to the Unity console with a bracketed category prefix: Verbose(Category.Lobby, "ready")
 * prints "[Lobby] ready". Every method is marked Conditional("BF_LOG"), so when the calling code
 * is compiled without that symbol, the calls and their argument expressions are removed entirely.
 * Overloads without a category use NoName.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;


namespace DorteTor {
	public static class GameLog {

		public enum Category {
			NoName,
			Title,
			Lobby,
			Partner,
			InventoryViewModel,
			InGame,
		}

		private static string GetHeader(Category category) {
			// The enum name becomes the header text, followed by one space.
			return string.Format("[{0}] ", category);
		}

		/// <summary>
		/// The message is passed as a format argument, so braces inside it are printed as they are.
		/// </summary>
		[Conditional("BF_LOG")]
		public static void Verbose(Category category, object message) {
			Debug.LogFormat("{0}{1}", GetHeader(category), message);
		}

		[Conditional("BF_LOG")]
		public static void VerboseFormat(Category category, string format, params object[] args) {
			// The format variants expand the caller's format and args first; a placeholder with no
			// matching argument throws FormatException.
			Debug.LogFormat("{0}{1}", GetHeader(category), string.Format(format, args));
		}

		[Conditional("BF_LOG")]
		public static void Warning(Category category, object message) {
			Debug.LogWarningFormat("{0}{1}", GetHeader(category), message);
		}

		[Conditional("BF_LOG")]
		public static void WarningFormat(Category category, string format, params object[] args) {
			Debug.LogWarningFormat("{0}{1}", GetHeader(category), string.Format(format, args));
		}

		[Conditional("BF_LOG")]
		public static void Error(Category category, object message) {
			Debug.LogErrorFormat("{0}{1}", GetHeader(category), message);
		}

		[Conditional("BF_LOG")]
		public static void ErrorFormat(Category category, string format, params object[] args) {
			Debug.LogErrorFormat("{0}{1}", GetHeader(category), string.Format(format, args));
		}

		[Conditional("BF_LOG")]
		public static void Verbose(object message) {
			Debug.LogFormat("{0}{1}", GetHeader(Category.NoName), message);
		}

		[Conditional("BF_LOG")]
		public static void VerboseFormat(string format, params object[] args) {
			Debug.LogFormat("{0}{1}", GetHeader(Category.NoName), string.Format(format, args));
		}

		[Conditional("BF_LOG")]
		public static void Warning(object message) {
			Debug.LogWarningFormat("{0}{1}", GetHeader(Category.NoName), message);
		}

		[Conditional("BF_LOG")]
		public static void WarningFormat(string format, params object[] args) {
			Debug.LogWarningFormat("{0}{1}", GetHeader(Category.NoName), string.Format(format, args));
		}

		[Conditional("BF_LOG")]
		public static void Error(object message) {
			Debug.LogErrorFormat("{0}{1}", GetHeader(Category.NoName), message);
		}

		[Conditional("BF_LOG")]
		public static void ErrorFormat(string format, params object[] args) {
			Debug.LogErrorFormat("{0}{1}", GetHeader(Category.NoName), string.Format(format, args));
		}

		[Conditional("BF_LOG")]
		public static void Exception(Exception ex) {
			Debug.LogException(ex);
		}
	}
}
