using System;

namespace XecMe.Common
{
	/// <summary>
	/// Thin wrappers over Activator.CreateInstance; the type needs a constructor that matches the
	/// given arguments.
	/// </summary>
	public static class Reflection
	{
		/// <summary>
		/// Creates an instance of type T
		/// </summary>
		/// <typeparam name="T">Object type of type T</typeparam>
		/// <permission cref="System.Security.Permissions.ReflectionPermissionAttribute">Reflection persmission required to execute this method</permission>
		/// <returns>An Object of type T</returns>
		public static T CreateInstance<T>()
		{
			// With no arguments this needs a public parameterless constructor, as the mapping code
			// relies on.
			return CreateInstance<T>(typeof(T));
		}

		/// <summary>
		/// Creates an instance of type T
		/// </summary>
		/// <typeparam name="T">Object type of type T</typeparam>
		/// <param name="typeName">Assembly qualified name of the type to create</param>
		/// <permission cref="System.Security.Permissions.ReflectionPermissionAttribute">Reflection persmission required to execute this method</permission>
		/// <returns>An Object of type T</returns>
		public static T CreateInstance<T>(string typeName)
		{
			// Passes a null argument array, so the parameterless constructor is used.
			return CreateInstance<T>(typeName, null);
		}

		/// <summary>
		/// Creates an instance of type T
		/// </summary>
		/// <typeparam name="T">Object type of type T</typeparam>
		/// <param name="typeName">Assembly qualified name of the type to create</param>
		/// <permission cref="System.Security.Permissions.ReflectionPermissionAttribute">Reflection persmission required to execute this method</permission>
		/// <returns>An Object of type T</returns>
		public static T CreateInstance<T>(string typeName, params object[] parameters)
		{
			// Type.GetType gives null for an unknown name, and Activator.CreateInstance then
			// throws ArgumentNullException.
			return (T) Activator.CreateInstance(Type.GetType(typeName), parameters);
		}
		
		/// <summary>
		/// Creates an instance of type T
		/// </summary>
		/// <typeparam name="T">Object type of type T</typeparam>
		/// <permission cref="System.Security.Permissions.ReflectionPermissionAttribute">Reflection persmission required to execute this method</permission>
		/// <returns>An Object of type T</returns>
		public static T CreateInstance<T>(Type type, params object[] parameters)
		{
			// The cast throws InvalidCastException when the created object is not a T; a null type
			// throws ArgumentNullException.
			return (T)Activator.CreateInstance(type, parameters);
		}
	}
}
