/*
 * These tests check three model collections in memory. IntegerCollection parses and writes
 * separated numbers, NotEmptyStringCollection drops empty strings, and BindingDictionary is a
 * read-only view of a dictionary.
 */
using System;
using System.Collections.Generic;
using welnoRen.Model;
using welnoRen.Model.Collections;
using Xunit;

namespace welnoRen.Tests
{
    public class CollectionTests
    {
        [Fact]
        public void IntegerCollectionReadsSeparatedTextAndWritesItBack()
        {
            // Pieces are trimmed and empty ones skipped, so "3, 5,,7" gives 3, 5 and 7. ToString()
            // without an argument gives text that parses back to the same numbers, null gives an
            // empty collection, and a piece that is not a number throws FormatException.
            IntegerCollection ids = IntegerCollection.GetFromString("3, 5,,7");

            Assert.Equal(new[] { 3, 5, 7 }, ids);
            Assert.Equal("3;5;7", ids.ToString(';'));
            Assert.Equal(ids, IntegerCollection.GetFromString(ids.ToString()));
            Assert.Empty(IntegerCollection.GetFromString(null));
            Assert.Throws<FormatException>(() => IntegerCollection.GetFromString("3,x"));
        }

        [Fact]
        public void NotEmptyStringCollectionKeepsOutEmptyStrings()
        {
            NotEmptyStringCollection names = new NotEmptyStringCollection { "Email", "", null, "Zip" };
            // Setting an item to an empty string leaves "Email" in place, just as adding "" or
            // null adds nothing.
            names[0] = string.Empty;

            Assert.Equal(new[] { "Email", "Zip" }, names.ToArray());
        }

        [Fact]
        public void ReadOnlyDictionaryShowsItsSourceAndRefusesWrites()
        {
            Dictionary<BindingType, Binding> source = new Dictionary<BindingType, Binding>();
            source.Add(BindingType.Email, new Binding(BindingType.Email));
            BindingDictionary bindings = new BindingDictionary(source);
            // The dictionary is added to after the view is made and the view still shows it, so
            // BindingDictionary reads through to its source.
            source.Add(BindingType.Sms, new Binding(BindingType.Sms));

            Assert.Equal(2, bindings.Count);
            Assert.Equal(BindingType.Sms, bindings[BindingType.Sms].Type);
            Assert.Throws<NotSupportedException>(() => ((IDictionary<BindingType, Binding>)bindings).Add(BindingType.FirstName, null));
            Assert.Throws<NotSupportedException>(() => ((IDictionary<BindingType, Binding>)bindings).Remove(BindingType.Email));
        }
    }
}
