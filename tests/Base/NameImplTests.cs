using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Lanteno.Core;
using Xunit;

namespace Lanteno.Tests
{
    public class NameImplTests
    {
        private sealed class Listener : IWeakEventListener
        {
            public readonly List<string> Names = new List<string>();

            public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
            {
                Assert.Equal(typeof(PropertyChangedEventManager), managerType);
                Names.Add(((PropertyChangedEventArgs)e).PropertyName);
                return true;
            }
        }

        [Fact]
        public void RenameReachesWeakListener()
        {
            NameImpl item = new NameImpl();
            Listener listener = new Listener();
            PropertyChangedEventManager.AddListener(item, listener, "Name");

            item.Name = "Front";
            item.Name = "Front";

            Assert.Equal(new[] { "Name" }, listener.Names);
            GC.KeepAlive(listener);
        }

        [Fact]
        public void FailingHandlerRestoresOldName()
        {
            NameImpl item = new NameImpl();
            item.Name = "Old";
            bool fail = true;
            item.PropertyChanged += (s, e) => { if (fail) { fail = false; throw new InvalidOperationException(); } };

            Assert.Throws<InvalidOperationException>(() => item.Name = "New");

            Assert.Equal("Old", item.Name);
        }
    }
}
