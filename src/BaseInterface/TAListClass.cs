using System;

namespace CalroVex.XmlRpc.BaseInterface
{
    /// <summary>
    /// Kinds of change that a list can report. The type decides which accessors work: Cleared has
    /// no index, and only Add, Insert and Modified carry a value.
    /// </summary>
    public enum changTypes
    {
        Add,
        Insert,
        Removed,
        Modified,
        Cleared
    }

    /// <summary>
    /// Handler for the ListChanged events.
    /// </summary>
    public delegate void ListChangedHandler(object sender, TAListChangedArgs e);


    /// <summary>
    /// Arguments to the ListChanged events.
    /// </summary>
    public class TAListChangedArgs
    {
        /// <summary>
        /// Remember the change type for this event.
        /// </summary>
        public changTypes type;

        /// <summary>
        /// Remember the changed index for this event instance.  Not making this public to
        /// protect the client code on reading the index value without awareness.
        /// </summary>
        private int index;

        /// <summary>
        /// Remember the changed data value for this event instance.  Not making this public to
        /// protect the client code on reading the value without awareness.
        /// </summary>
        private object val;

        /// <summary>
        /// Public method for client code to query the data value.
        /// </summary>
        /// <returns>The data value associated with this event instance or exception.</returns>
        public object getEventValue()
        {
            // Removed and Cleared events throw here instead of returning null.
            if (!(type == changTypes.Add || type == changTypes.Insert || type == changTypes.Modified))
                throw new Exception("No data value available for this " + type + " event.");
            else
                return val;
        }

        /// <summary>
        /// Public method for client code to query the index.
        /// </summary>
        /// <returns>The index value associated with this event instance or exception.</returns>
        public int getEventIndex()
        {
            // Events built with only a value report index -1 instead of throwing.
            if (type == changTypes.Cleared)
                throw new Exception("No index for " + type + " event");
            else
                return index;
        }

        /// <summary>
        /// Constructs a new TAListChangedArgs object.
        /// </summary>
        /// <param name="typ">The change type of the event.</param>
        /// <param name="ind">The change index of the event.</param>
        public TAListChangedArgs(changTypes typ, int ind)
        {
            type = typ;
            index = ind;
            val = null;
        }

        /// <summary>
        /// Constructs a new TAListChangedArgs object.
        /// </summary>
        /// <param name="typ">The change type of the event.</param>
        /// <param name="o">The associated data value of the event.</param>
        public TAListChangedArgs(changTypes typ, object o)
        {
            type = typ;
            val = o;
            index = -1;
        }

        /// <summary>
        /// Constructs a new TAListChangedArgs object.
        /// </summary>
        /// <param name="typ">The change type of the event.</param>
        /// <param name="ind">The change index of the event.</param>
        ///  <param name="o">The associated data value of the event.</param>
        public TAListChangedArgs(changTypes typ, int ind, object o)
        {
            type = typ;
            val = o;
            index = ind;
        }

    }
}
