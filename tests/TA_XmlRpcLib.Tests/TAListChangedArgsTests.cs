/*
 * Checks, for each change type, which of TAListChangedArgs's value and index accessors answer and
 * which throw.
 */
using System;
using CalroVex.XmlRpc.BaseInterface;
using Xunit;

namespace CalroVex.XmlRpc.Tests
{
    public class TAListChangedArgsTests
    {
        [Fact]
        public void ValueAndIndexOnlyWhereTheChangeTypeHasThem()
        {
            TAListChangedArgs inserted = new TAListChangedArgs(changTypes.Insert, 3, "oven");
            Assert.Equal("oven", inserted.getEventValue());
            Assert.Equal(3, inserted.getEventIndex());

            // The object cast selects the value-taking constructor, and Add then reports index -1.
            Assert.Equal(-1, new TAListChangedArgs(changTypes.Add, (object)"door").getEventIndex());

            TAListChangedArgs removed = new TAListChangedArgs(changTypes.Removed, 2);
            Assert.Equal(2, removed.getEventIndex());
            // Assert.Throws<Exception> passes only for exactly System.Exception, not for a
            // subclass.
            Assert.Throws<Exception>(() => removed.getEventValue());

            TAListChangedArgs cleared = new TAListChangedArgs(changTypes.Cleared, 0);
            Assert.Throws<Exception>(() => cleared.getEventIndex());
            Assert.Throws<Exception>(() => cleared.getEventValue());
        }
    }
}
