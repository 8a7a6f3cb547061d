/*
 * Tests how TranslationService maps rows onto Person through a column-to-property map, reading
 * from either a ValueReader over a data reader or a DataView. The shared table puts database nulls
 * in its middle row, which pins down what a null becomes: 0 for the int Age and null for the int?
 * Score. The tests also cover reading a single column, appending to an existing list and empty
 * tables. They check that a missing property throws and that empty strings and decimals are
 * converted to the property types.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Xunit;
using XecMe.Common.Data;

namespace XecMe.Common.Tests
{
	/// <summary>
	/// Score is nullable, so a database null can stay null there, while the int Age can only fall
	/// back to 0.
	/// </summary>
	public class Person
	{
		public Person()
		{
		}

		public Person(string name, int age)
		{
			this.Name = name;
			this.Age = age;
		}

		public string Name { get; set; }
		public int Age { get; set; }
		public int? Score { get; set; }
	}

	public class TranslationServiceTests
	{
		/// <summary>
		/// Keys are column names and values are property names; here every column maps to the
		/// property of the same name.
		/// </summary>
		private static readonly Dictionary<string, string> Map = new Dictionary<string, string>
		{
			{ "Name", "Name" }, { "Age", "Age" }, { "Score", "Score" }
		};

		/// <summary>
		/// Bob, then Ann whose Age and Score are database nulls, then Cy.
		/// </summary>
		private static DataTable People()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Age", typeof(int));
			table.Columns.Add("Score", typeof(decimal));
			table.Rows.Add("Bob", 40, 7m);
			table.Rows.Add("Ann", DBNull.Value, DBNull.Value);
			table.Rows.Add("Cy", 30, 1m);
			return table;
		}

		private static ValueReader Reader(DataTable table)
		{
			// A data reader only moves forward, so each read needs a fresh reader.
			return new ValueReader(table.CreateDataReader());
		}

		[Fact]
		public void PopulateObject_FromReader_TakesFirstRow()
		{
			Person person = TranslationService.PopulateObject<Person>(Reader(People()), Map);

			Assert.Equal("Bob", person.Name);
			Assert.Equal(40, person.Age);
			Assert.Equal(7, person.Score);
			// Clone copies the columns but no rows, so the reader is empty and the result is null
			// rather than a Person.
			Assert.Null(TranslationService.PopulateObject<Person>(Reader(People().Clone()), Map));
		}

		[Fact]
		public void PopulateObjectList_FromReader_NewAndAppended()
		{
			List<Person> people = TranslationService.PopulateObjectList<Person>(Reader(People()), Map);
			Assert.Equal(new[] { "Bob", "Ann", "Cy" }, people.ConvertAll(p => p.Name));
			// Ann's database-null Age arrives as 0 in the int property, and her Score stays null.
			Assert.Equal(0, people[1].Age);
			Assert.Null(people[1].Score);

			List<Person> list = new List<Person> { new Person("Zed", 1) };
			TranslationService.PopulateObjectList<Person>(Reader(People()), Map, list);
			Assert.Equal(new[] { "Zed", "Bob", "Ann", "Cy" }, list.ConvertAll(p => p.Name));
		}

		[Fact]
		public void PopulateObjectList_FromReaderColumn_GivesNullForDatabaseNull()
		{
			// The column-name overload reads one value per row instead of mapping objects, and
			// through a reader a null becomes null in int?.
			List<int?> ages = TranslationService.PopulateObjectList<int?>(Reader(People()), "Age");

			Assert.Equal(new int?[] { 40, null, 30 }, ages);
		}

		[Fact]
		public void PopulateObject_FromDataView_TakesFirstRowInSortOrder()
		{
			// Sorting the view by Name puts Ann first, so the row taken here differs from the
			// reader case, which gives Bob.
			DataView view = new DataView(People(), null, "Name", DataViewRowState.CurrentRows);

			Person person = TranslationService.PopulateObject<Person>(view, Map);

			Assert.Equal("Ann", person.Name);
			Assert.Equal(0, person.Age);
			Assert.Null(person.Score);
			Assert.Null(TranslationService.PopulateObject<Person>(People().Clone().DefaultView, Map));
		}

		[Fact]
		public void PopulateObjectList_FromDataView_NewAndAppended()
		{
			// Sorting by Age descending gives Bob (40), then Cy (30), then Ann, whose null Age
			// comes last.
			DataView view = new DataView(People(), null, "Age DESC", DataViewRowState.CurrentRows);

			List<Person> people = TranslationService.PopulateObjectList<Person>(view, Map);
			Assert.Equal(new[] { "Bob", "Cy", "Ann" }, people.ConvertAll(p => p.Name));
			Assert.Equal(7, people[0].Score);

			List<Person> list = new List<Person> { new Person("Zed", 1) };
			// Appending keeps the existing Zed entry at the front and adds the view's rows after
			// it.
			TranslationService.PopulateObjectList<Person>(view, Map, list);
			Assert.Equal(new[] { "Zed", "Bob", "Cy", "Ann" }, list.ConvertAll(p => p.Name));
		}

		[Fact]
		public void PopulateObjectList_FromDataViewColumn_GivesDefaultForDatabaseNull()
		{
			// Read through a view as a plain int, a database null becomes 0 rather than null.
			List<int> ages = TranslationService.PopulateObjectList<int>(People().DefaultView, "Age");

			Assert.Equal(new[] { 40, 0, 30 }, ages);
		}

		[Fact]
		public void MissingProperty_Throws_AndLeavesListUnchanged()
		{
			// Nickname is not a Person property, so every overload is expected to throw
			// NotImplementedException.
			Dictionary<string, string> map = new Dictionary<string, string> { { "Name", "Nickname" } };
			List<Person> list = new List<Person> { new Person("Zed", 1) };

			Assert.Throws<NotImplementedException>(() => TranslationService.PopulateObjectList<Person>(Reader(People()), map, list));
			Assert.Throws<NotImplementedException>(() => TranslationService.PopulateObjectList<Person>(People().DefaultView, map, list));
			Assert.Throws<NotImplementedException>(() => TranslationService.PopulateObject<Person>(Reader(People()), map));
			Assert.Throws<NotImplementedException>(() => TranslationService.PopulateObject<Person>(People().DefaultView, map));
			// After the throws, the passed list still holds only its one original entry.
			Assert.Single(list);
		}

		[Fact]
		public void EmptyValues_GiveNullOrDefault_AndDecimalFillsNullableInt()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Name", typeof(string));
			// Age is a string column here, so its value must be converted to the int property.
			table.Columns.Add("Age", typeof(string));
			table.Columns.Add("Score", typeof(decimal));
			// The empty strings are expected to become null for Name and 0 for Age, and the
			// decimal 12 to fill the int? Score.
			table.Rows.Add("", "", 12m);

			// The reader path and the view path must give the same result for this row.
			foreach (Person person in new[]
			{
				TranslationService.PopulateObjectList<Person>(Reader(table), Map)[0],
				TranslationService.PopulateObjectList<Person>(table.DefaultView, Map)[0]
			})
			{
				Assert.Null(person.Name);
				Assert.Equal(0, person.Age);
				Assert.Equal(12, person.Score);
			}
		}
	}
}
