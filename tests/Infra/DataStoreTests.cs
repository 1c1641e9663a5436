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

            // The store already holds "Curve", so handling a second one renames it "Curve(2)" and
            // adds it under that name.
            Assert.True(DataHandlerRegistry.TryHandle(added, store));

            Assert.Equal("Curve(2)", added.Name);
            Assert.Same(added, store["Curve(2)"]);
            added.Name = "Other";
            Assert.Same(added, store["Other"]);
            // A rename to a name already taken throws and leaves the old name in place.
            Assert.Throws<ArgumentException>(() => added.Name = "Curve");
            Assert.Equal("Other", added.Name);
        }

        [Fact]
        public void NameMustNotBeBlank()
        {
            Assert.Throws<ArgumentException>(() => new Lanteno.DataStore.NameImpl("  "));
        }
    }
}
