/*
 * Covers the data store's naming rules and its save format. One test hands a second item with an
 * existing name to the handler registry and checks that it is renamed to the next numbered name,
 * that it is indexed under that name and that renames re-index it. A rename onto a taken name
 * throws and keeps the old name. Another test writes a store to bytes, reads it back, and shows
 * that a file holding an unrelated type is refused.
 */
using System;
using Lanteno.DataStore;
using Lanteno.HardwareApi;
using Support.Runtime;
using Xunit;

namespace Lanteno.Tests
{
    public class DataStoreTests
    {
        [Fact]
        public void HandledDataGetsAUniqueNameAndFollowsRenames()
        {
            Lanteno.DataStore.DataStore store = new Lanteno.DataStore.DataStore();
            store.Add(new NamedData(new NameBase(), "Curve"));
            NamedData added = new NamedData(new NameBase(), "Curve");

            Assert.True(DataHandlerRegistry.TryHandle(added, store));

            // The existing "Curve" keeps its name; the newcomer takes the first numbered suffix,
            // (2).
            Assert.Equal("Curve(2)", added.Name);
            Assert.Same(added, store["Curve(2)"]);
            added.Name = "Other";
            Assert.Same(added, store["Other"]);
            Assert.Throws<ArgumentException>(() => added.Name = "Curve");
            Assert.Equal("Other", added.Name);
        }

        [Fact]
        public void SavedStoreReadsBackAndAFileOfAnotherTypeIsRefused()
        {
            Lanteno.DataStore.DataStore store = new Lanteno.DataStore.DataStore();
            store.Add(new NamedData(null, "Curve"));
            Lanteno.DataStore.DataStore read = (Lanteno.DataStore.DataStore)SerializationFile.ReadFromStream(new System.IO.MemoryStream(Saved(store)));
            Assert.Equal("Curve", read["Curve"].Name);

            // A project never holds a string builder, so a file naming one is not read.
            Assert.Throws<System.Runtime.Serialization.SerializationException>(
                () => SerializationFile.ReadFromStream(new System.IO.MemoryStream(Saved(new System.Text.StringBuilder("text")))));
        }

        /// <summary>
        /// Saves the value into memory and returns the bytes, so each read starts from a fresh
        /// stream.
        /// </summary>
        private static byte[] Saved(object value)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            SerializationFile.WriteToStream(value, stream);
            return stream.ToArray();
        }

        [Fact]
        public void NameMustNotBeBlank()
        {
            // A name of whitespace only counts as blank.
            Assert.Throws<ArgumentException>(() => new Lanteno.DataStore.NameImpl("  "));
        }
    }
}
