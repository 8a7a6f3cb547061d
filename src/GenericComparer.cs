using System;
using System.Collections.Generic;
using System.Reflection;

namespace XecMe.Common
{
		/// <summary>
		/// Implementation of IComparer that uses reflection to compare the properties of the Type T.
		/// </summary>
		/// <typeparam name="T">
		/// The type of the objects to compare.
		/// </typeparam>
		/// <permission cref="System.Security.Permissions.ReflectionPermissionAttribute">ReflectionPermissionAttribute is required to use this method.</permission>
		public class GenericComparer<T> : IComparer<T>
		{
			private string _property;

			/// <summary>
			/// Gets or sets the property of the Type T to use while comparing the objects of Type T.
			/// </summary>
			/// <value>The property.</value>
			public string Property
			{
				get { return this._property; }
				set { 
					// The property name cannot be cleared; null and empty both throw.
					if (string.IsNullOrEmpty(value)) throw new ArgumentNullException("value");
					this._property = value;
				}
			}

			/// <summary>
			/// Initializes a new instance of the <see cref=" GenericComparer&lt;T&gt;"/> class.
			/// </summary>
			public GenericComparer(string property)
			{
				if (string.IsNullOrEmpty(property)) throw new ArgumentNullException("property");
				
				this._property = property;
			}

			#region IComparer<T> Members

			/// <summary>
			/// Compares the specified values.
			/// </summary>
			/// <param name="x">x object.</param>
			/// <param name="y">y object to compare against x.</param>
			/// <permission cref="System.Security.Permissions.ReflectionPermissionAttribute">ReflectionPermissionAttribute is required to use this method.</permission>
			int IComparer<T>.Compare(T x, T y)
			{
				return Compare(x, y);
			}

			#endregion

			/// <summary>
			/// Objects sort before nulls, and null property values sort after non-null ones.
			/// </summary>
			private int Compare(T x, T y)
			{
				try
				{
					//If both values are null then they are the same
					if (x == null && y == null) return 0;
					//If only x is not null then x sorts before y
					if (x != null && y == null) return -1;
					//If only y is not null then y sorts before x
					if (x == null && y != null) return 1;


					//Using reflection to get the property information.
					//Following strategy has been used in determining the meaning of the value of the correlation
					//1) If both objects are null then they are the same
					//2) If only y is null then x sorts first so return -1
					//3) If only x is null then y sorts first so return 1
					//4) If both values are comparable then compare them using their CompareTo methods.
					//5) Otherwise call ToString on both of them to do a string comparison.
					MethodInfo xPropertyInfo = x.GetType().GetMethod("get_" + this._property);
					// The getter is looked up on each object's runtime type, so derived types with
					// the same property name can be compared.
					MethodInfo yPropertyInfo = y.GetType().GetMethod("get_" + this._property);

					// When either object lacks the property the pair counts as equal, so a
					// mistyped name leaves the order unchanged rather than throwing.
					if (xPropertyInfo == null || yPropertyInfo == null) return 0;

					//Invoke the property and get values.
					object xVal = xPropertyInfo.Invoke(x, null);
					object yVal = yPropertyInfo.Invoke(y, null);

					if (xVal == null && yVal == null) return 0;
					if (xVal != null && yVal == null) return -1;
					if (xVal == null && yVal != null) return 1;

					IComparable xItem = xVal as IComparable;
					IComparable yItem = yVal as IComparable;

					//If both of the types support the IComparable interface then use it's CompareTo method
					if (xItem != null && yItem != null)
					{
						// CompareTo throws ArgumentException when the two values are of types that
						// cannot be compared, e.g. an int and a string.
						return xItem.CompareTo(yItem);
					}
					else
					{
						//We could not do a CompareTo hence using the string comparison
						return string.Compare(xVal.ToString(), yVal.ToString());
					}
				}
				catch
				{
					throw;
				}
			}
		}
}
