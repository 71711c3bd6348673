using System.Collections;

namespace ISH.ISHCollections
{
    /// <summary>
    /// A list that also keeps each item under its key.
    /// </summary>
    public class ISHHashArrayList : ArrayList
    {
        private readonly Hashtable itemsByKey = new Hashtable();

        public void Add(object value, object key)
        {
            Add(value);
            itemsByKey[key] = value;
        }
    }
}
