using System;
using System.Reflection;

namespace XecMe.Common.Data
{
	/// <summary>
	/// A property setter resolved once by TranslationService, with the type of its parameter.
	/// </summary>
	internal class Method
	{
		/// <summary>
		/// Gets or sets the setter of the property.
		/// </summary>
		public MethodInfo MI { get; set; }

		/// <summary>
		/// Gets or sets the type of the setter's parameter.
		/// </summary>
		public Type Type { get; set; }
	}
}
