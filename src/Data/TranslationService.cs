using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Globalization;

namespace XecMe.Common.Data
{
	/// <summary>
	/// A service class that is capable of converting .NET boxed objects into strongly typed collections.
	/// </summary>
	/// <remarks>
	/// The following class requires that the object being populated have a public default constructor.
	/// Also, it's essential that the properties be settable. The class uses the CreateInstance method
	/// to create instances of these objects.
	/// </remarks>
	/// <permission cref="System.Security.Permissions.ReflectionPermission">Public Access by Caller to the list of its members</permission>
	public static class TranslationService
	{
		/// <summary>
		/// From a ValueReader, it populates a single instance of 'T' object
		/// </summary>
		/// <typeparam name="T">Type typT to create</typeparam>
		/// <param name="reader">input ValueReader comprising of columns</param>
		/// <param name="columnPropertiesMap">Connects the columns in the reader to the property of
		/// type 'T' object.</param>
		/// <permission cref="ReflectionPermissionAttribute">ReflectionPermissionAttribute is required to use this method.</permission>
		/// <returns>A strongly typed object of T</returns>
		public static T PopulateObject<T>(ValueReader reader, Dictionary<string, string> columnPropertiesMap)
		{
			// Stays default (null for reference types) when the reader has no row, so callers must
			// check the result.
			T destinationObject = default(T);

			// Only the first row is consumed; any later rows are left unread in the reader.
			if (reader.Read())
			{
				destinationObject = Reflection.CreateInstance<T>();

				Type destinationObjectType = typeof(T);

				foreach (string columnName in columnPropertiesMap.Keys)
				{
					string propertyName = columnPropertiesMap[columnName];

					MethodInfo setMethod = null;

					// Properties are found through their compiler-generated setter name, so a
					// property without a public setter fails here.
					if ((setMethod = destinationObjectType.GetMethod("set_" + propertyName)) == null)
					{
						throw new NotImplementedException(string.Format("Property: {0} is not implemented on Type: {1}", propertyName, destinationObjectType));
					}

					Type parameterType = setMethod.GetParameters()[0].ParameterType;
					object value = reader.GetValue(columnName);

					// An empty string counts as missing too, so a string property gets null rather
					// than "" when the column holds an empty value.
					if (value == null || string.IsNullOrEmpty(value.ToString()))
					{
						// A value-type property gets its default, e.g. 0 for int, because null
						// cannot be passed to a non-nullable setter.
						if (parameterType.IsValueType)
							value = Reflection.CreateInstance<object>(parameterType);
						else
							value = null;
					}

					//If the parameter type is nullable then we need to convert the value type
					if (value != null && parameterType.IsGenericType
						&& parameterType.GetGenericTypeDefinition() == typeof(Nullable<>))
					{
						// Converts to the underlying type, e.g. a decimal column into an int?
						// property becomes an int, which the runtime then boxes into the nullable.
						value = Convert.ChangeType(value, parameterType.GetGenericArguments()[0]);
					}

					// The setter is called with the current culture; the value is expected to
					// already match the parameter type apart from the nullable case above.
					setMethod.Invoke(destinationObject, BindingFlags.SetProperty, null, new object[] { value }, CultureInfo.CurrentCulture);

				}
			}

			return destinationObject;
		}

		/// <summary>
		/// From a ValueReader, it populates a list of type 'T'
		/// </summary>
		/// <typeparam name="T">Type object of List</typeparam>
		/// <param name="reader">input ValueReader comprising of columns</param>
		/// <param name="columnPropertiesMap">Connects the columns in the reader to the property of
		/// type 'T' object.</param>
		/// <permission cref="ReflectionPermissionAttribute">ReflectionPermissionAttribute is required to use this method.</permission>
		/// <returns>Strongly typed list of type: T</returns>
		public static List<T> PopulateObjectList<T>(ValueReader reader, Dictionary<string, string> columnPropertiesMap)
		{
			List<T> objectList = new List<T>();
			PopulateObjectList<T>(reader, columnPropertiesMap, objectList);

			return objectList;
		}

		/// <summary>
		/// From a ValueReader, it populates a list of type 'T'
		/// </summary>
		/// <typeparam name="T">Type object of List</typeparam>
		/// <param name="reader">input ValueReader comprising of columns</param>
		/// <param name="columnPropertiesMap">Connects the columns in the reader to the property of
		/// type 'T' object.</param>
		/// <permission cref="ReflectionPermissionAttribute">ReflectionPermissionAttribute is required to use this method.</permission>
		/// <returns>Strongly typed list passed as a reference "list" of type: T</returns>
		public static void PopulateObjectList<T>(ValueReader reader, Dictionary<string, string> columnPropertiesMap, List<T> list)
		{
			// Rows are gathered here first so that the destination list grows only once, after the
			// count is known.
			LinkedList<T> internalList = new LinkedList<T>();

			// Setters are resolved once before reading rows, so a bad property name throws before
			// any row is read and the list is left unchanged.
			KeyValuePair<string, Method>[] propertyColumnMap = new KeyValuePair<string, Method>[columnPropertiesMap.Count];

			Type destinationObjectType = typeof(T);

			int j = 0;
			foreach (string columnName in columnPropertiesMap.Keys)
			{
				string propertyName = columnPropertiesMap[columnName];
				MethodInfo setMethod = null;

				if ((setMethod = destinationObjectType.GetMethod("set_" + propertyName)) == null)
				{
					throw new NotImplementedException(string.Format("Property: {0} is not implemented on Type: {1}", propertyName, destinationObjectType));
				}
				propertyColumnMap[j++] = new KeyValuePair<string, Method>(columnName, new Method() { MI = setMethod, Type = setMethod.GetParameters()[0].ParameterType });
			}

			// A row that throws part way leaves the rows gathered before it out of the list,
			// because items are appended only after the loop.
			while (reader.Read())
			{
				T destinationObject = Reflection.CreateInstance<T>();

				for (int i = 0; i < propertyColumnMap.Length; i++)
				{
					Method method = propertyColumnMap[i].Value;
					object value = reader.GetValue(propertyColumnMap[i].Key);

					if (value == null || string.IsNullOrEmpty(value.ToString()))
					{
						if (method.Type.IsValueType)
							value = Reflection.CreateInstance<object>(method.Type);
						else
							value = null;
					}

					//If the parameter type is nullable then we need to convert the value type
					if (value != null && method.Type.IsGenericType
						&& method.Type.GetGenericTypeDefinition() == typeof(Nullable<>))
					{
						value = Convert.ChangeType(value, method.Type.GetGenericArguments()[0]);
					}

					method.MI.Invoke(destinationObject, BindingFlags.SetProperty, null, new object[] { value }, CultureInfo.CurrentCulture);
				}

				internalList.AddLast(destinationObject);
			}

			// Reserves room for the existing items plus every new row plus 10, so the appends
			// below never trigger a resize.
			list.Capacity = list.Count + internalList.Count + 10;
			foreach (var obj in internalList)
			{
				list.Add(obj);
			}
			internalList.Clear();

			// A full collection is forced whenever the list holds more than 1000 items, counting
			// items that were already in it.
			if (list.Count > 1000)
			{
				GC.Collect(2, GCCollectionMode.Forced);
			}
		}

		/// <summary>
		/// Maps a single column straight to T; the cast needs the stored value to already be of
		/// type T.
		/// </summary>
		public static List<T> PopulateObjectList<T>(ValueReader reader, string columnName)
		{
			List<T> objectList = new List<T>();

			while (reader.Read())
			{
				// A null value works only when T is a reference type or nullable; a value type
				// throws on the unboxing cast.
				objectList.Add((T) reader.GetValue(columnName));
			}
			return objectList;
		}

		public static T PopulateObject<T>(DataView dataView, Dictionary<string, string> columnPropertiesMap)
		{
			T destinationObject = default(T);

			// An empty view gives default(T); only the first row in the view's current sort and
			// filter order is used.
			if (dataView.Count > 0)
			{
				destinationObject = Reflection.CreateInstance<T>();

				Type destinationObjectType = typeof(T);
				DataRowView rowView = dataView[0];

				foreach (string columnName in columnPropertiesMap.Keys)
				{
					string propertyName = columnPropertiesMap[columnName];

					MethodInfo setMethod = null;

					if ((setMethod = destinationObjectType.GetMethod("set_" + propertyName)) == null)
					{
						throw new NotImplementedException(string.Format("Property: {0} is not implemented on Type: {1}", propertyName, destinationObjectType));
					}

					Type parameterType = setMethod.GetParameters()[0].ParameterType;
					// A database null arrives as DBNull, whose ToString is empty, so the check
					// below treats it as missing.
					object value = rowView[columnName];

					if (value == null || string.IsNullOrEmpty(value.ToString()))
					{
						if (parameterType.IsValueType)
							value = Reflection.CreateInstance<object>(parameterType);
						else
							value = null;
					}

					//If the parameter type is nullable then we need to convert the value type
					if (value != null && parameterType.IsGenericType
						&& parameterType.GetGenericTypeDefinition() == typeof(Nullable<>))
					{
						value = Convert.ChangeType(value, parameterType.GetGenericArguments()[0]);
					}

					setMethod.Invoke(destinationObject, BindingFlags.SetProperty, null, new object[] { value }, CultureInfo.CurrentCulture);

				}
			}
			
			return destinationObject;
		}

		/// <summary>
		/// From a DataView, it populates a list of type 'T'
		/// </summary>
		/// <typeparam name="T">Type object of List</typeparam>
		/// <param name="dataView">input DataView comprising of columns</param>
		/// <param name="columnPropertiesMap">Connects the columns in the DataTable to the property of
		/// type 'T' object.</param>
		/// <permission cref="ReflectionPermissionAttribute">ReflectionPermissionAttribute is required to use this method.</permission>
		/// <returns>Strongly typed list of type: T</returns>
		public static List<T> PopulateObjectList<T>(DataView dataView, Dictionary<string, string> columnPropertiesMap)
		{
			List<T> objectList = new List<T>();
			PopulateObjectList<T>(dataView, columnPropertiesMap, objectList);
		
			return objectList;
		}

		/// <summary>
		/// From a DataView, it populates a list of type 'T'
		/// </summary>
		/// <typeparam name="T">Type object of List</typeparam>
		/// <param name="dataView">input DataView comprising of columns</param>
		/// <param name="columnPropertiesMap">Connects the columns in the DataTable to the property of
		/// type 'T' object.</param>
		/// <permission cref="ReflectionPermissionAttribute">ReflectionPermissionAttribute is required to use this method.</permission>
		/// <returns>Strongly typed list passed as a reference "list" of type: T</returns>
		public static void PopulateObjectList<T>(DataView dataView, Dictionary<string, string> columnPropertiesMap, List<T> list)
		{
			LinkedList<T> internalList = new LinkedList<T>();

			KeyValuePair<string, Method>[] propertyColumnMap = new KeyValuePair<string, Method>[columnPropertiesMap.Count];

			Type destinationObjectType = typeof(T);

			int j = 0;
			foreach (string columnName in columnPropertiesMap.Keys)
			{
				string propertyName = columnPropertiesMap[columnName];
				MethodInfo setMethod = null;

				if ((setMethod = destinationObjectType.GetMethod("set_" + propertyName)) == null)
				{
					throw new NotImplementedException(string.Format("Property: {0} is not implemented on Type: {1}", propertyName, destinationObjectType));
				}
				propertyColumnMap[j++] = new KeyValuePair<string, Method>(columnName, new Method() { MI = setMethod, Type = setMethod.GetParameters()[0].ParameterType });
			}

			// Rows are taken in the view's order, so any sort or filter on the view shapes the
			// list.
			for (int indexData = 0; indexData < dataView.Count; indexData++)
			{
				DataRowView rowView = dataView[indexData];
				T destinationObject = Reflection.CreateInstance<T>();

				for (int i = 0; i < propertyColumnMap.Length; i++)
				{
					Method method = propertyColumnMap[i].Value;
					object value = rowView[propertyColumnMap[i].Key];

					if (value == null || string.IsNullOrEmpty(value.ToString()))
					{
						if (method.Type.IsValueType)
							value = Reflection.CreateInstance<object>(method.Type);
						else
							value = null;
					}

					//If the parameter type is nullable then we need to convert the value type
					if (value != null && method.Type.IsGenericType
						&& method.Type.GetGenericTypeDefinition() == typeof(Nullable<>))
					{
						value = Convert.ChangeType(value, method.Type.GetGenericArguments()[0]);
					}

					method.MI.Invoke(destinationObject, BindingFlags.SetProperty, null, new object[] { value }, CultureInfo.CurrentCulture);
				}

				internalList.AddLast(destinationObject);
			}

			// Same sizing as the reader overload: existing count plus new rows plus 10.
			list.Capacity = list.Count + internalList.Count + 10;
			foreach (var obj in internalList)
			{
				list.Add(obj);
			}
			internalList.Clear();

			if (list.Count > 1000)
			{
				GC.Collect(2, GCCollectionMode.Forced);
			}
		}

		public static List<T> PopulateObjectList<T>(DataView dataView, string columnName)
		{
			List<T> objectList = new List<T>();

			for (int rowCounter = 0; rowCounter < dataView.Count; rowCounter++)
			{
				DataRowView rowView = dataView[rowCounter];
				T value = default(T);
				// A database null becomes default(T) for this column, unlike the reader overload
				// above.
				if (!rowView.Row.IsNull(columnName))
				{
					value = (T)rowView[columnName];
				}
				objectList.Add(value);
			}

			return objectList;
		}

	}
}
