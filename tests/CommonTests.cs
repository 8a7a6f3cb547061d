/*
 * Tests three XecMe.Common helpers. GenericComparer sorts by a named property with nulls last.
 * Reflection.CreateInstance builds objects by generic type, by type name or by Type, with or
 * without constructor arguments. Guard throws ArgumentNullException on bad arguments.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace XecMe.Common.Tests
{
	public class CommonTests
	{
		[Fact]
		public void GenericComparer_SortsByNamedProperty_NullsLast()
		{
			Person noName = new Person(null, 5);
			List<Person> people = new List<Person> { new Person("Cy", 1), null, noName, new Person("Ann", 2) };

			people.Sort(new GenericComparer<Person>("Name"));

			// The expected order is Ann, then Cy by ascending name, then the Person whose Name is
			// null, then the null list entry itself.
			Assert.Equal("Ann", people[0].Name);
			Assert.Equal("Cy", people[1].Name);
			Assert.Same(noName, people[2]);
			Assert.Null(people[3]);
		}

		[Fact]
		public void Reflection_CreatesInstances()
		{
			string typeName = typeof(Person).AssemblyQualifiedName;

			Assert.NotNull(Reflection.CreateInstance<Person>());
			Assert.NotNull(Reflection.CreateInstance<Person>(typeName));
			// The trailing arguments select the (string, int) constructor, so Name and Age come
			// from them.
			Person person = Reflection.CreateInstance<Person>(typeName, "Ann", 3);
			Assert.Equal("Ann", person.Name);
			Assert.Equal(3, person.Age);
			Assert.Equal(4, Reflection.CreateInstance<Person>(typeof(Person), "Bob", 4).Age);
		}

		[Fact]
		public void Guard_ThrowsArgumentNullException()
		{
			Guard.ArgumentNotNull(new object(), "value");
			Guard.ArgumentNotNullOrEmptyString("a", "text");

			Assert.Equal("value", Assert.Throws<ArgumentNullException>(() => Guard.ArgumentNotNull(null, "value")).ParamName);
			Assert.Throws<ArgumentNullException>(() => Guard.ArgumentNotNullOrEmptyString(null, "text"));
			// An empty string is rejected the same way as null.
			Assert.Throws<ArgumentNullException>(() => Guard.ArgumentNotNullOrEmptyString("", "text"));
		}
	}
}
