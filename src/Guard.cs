/*
 * Argument checks that throw ArgumentNullException carrying the given parameter name.
 */
using System;

namespace XecMe.Common
{
	public static class Guard
	{
		public static void ArgumentNotNull(object parameter, string parameterName)
		{
			if (parameter == null) throw new ArgumentNullException(parameterName);
		}

		public static void ArgumentNotNullOrEmptyString(string parameter, string parameterName)
		{
			// An empty string also gets ArgumentNullException, not ArgumentException.
			if (string.IsNullOrEmpty(parameter)) throw new ArgumentNullException(parameterName);
		}
	}
}
