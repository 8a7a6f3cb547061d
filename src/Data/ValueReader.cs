using System;
using System.Data;

namespace XecMe.Common.Data
{
	/// <summary>
	/// Reads the rows of a data reader for TranslationService; a database null is given as null.
	/// </summary>
	public class ValueReader
	{
		private IDataReader _reader;

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueReader"/> class over a data reader.
		/// </summary>
		/// <param name="reader">The data reader whose rows are read.</param>
		public ValueReader(IDataReader reader)
		{
			this._reader = reader;
		}

		/// <summary>
		/// Moves to the next row.
		/// </summary>
		/// <returns>false when there is no row left.</returns>
		public bool Read()
		{
			return this._reader.Read();
		}

		/// <summary>
		/// Gets the value of the named column in the current row.
		/// </summary>
		/// <param name="columnName">Name of the column.</param>
		/// <returns>The value, or null for a database null.</returns>
		public object GetValue(string columnName)
		{
			object value = this._reader[columnName];
			return Convert.IsDBNull(value) ? null : value;
		}
	}
}
