/*
 * Builds an in-memory table of three people and turns its rows into Person objects through
 * TranslationService, renaming the FullName column to the Name property. It then sorts the list
 * with GenericComparer on the Age property and prints each name and age.
 */
using System;
using System.Collections.Generic;
using System.Data;
using XecMe.Common;
using XecMe.Common.Data;

namespace Example
{
	public class Person
	{
		public string Name { get; set; }
		public int Age { get; set; }
	}

	public static class Program
	{
		public static void Main()
		{
			DataTable table = new DataTable();
			table.Columns.Add("FullName", typeof(string));
			table.Columns.Add("Age", typeof(int));
			table.Rows.Add("Bob", 40);
			// Ann's age is a database null, and the tests expect such a value to leave an int Age
			// at 0.
			table.Rows.Add("Ann", DBNull.Value);
			table.Rows.Add("Cy", 30);

			// Column name to property name.
			Dictionary<string, string> map = new Dictionary<string, string> { { "FullName", "Name" }, { "Age", "Age" } };
			List<Person> people = TranslationService.PopulateObjectList<Person>(new ValueReader(table.CreateDataReader()), map);

			people.Sort(new GenericComparer<Person>("Age"));
			foreach (Person person in people)
			{
				Console.WriteLine("{0}: {1}", person.Name, person.Age);
			}
		}
	}
}
