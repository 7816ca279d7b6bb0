// Stand-in for the Windows COM object "Scripting.Dictionary" (scrrun.dll), which SHA1 creates
// through Interaction.CreateObject. Mono has no COM; its CreateObject makes the class whose
// ProgId fits. Only the members SHA1 calls late-bound: add, count and the default indexer.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Scripting
{
    [ProgId("scripting.dictionary")]
    public class Dictionary
    {
        // Numeric keys compare by value, whether they arrive as Double or Int32.
        private readonly Dictionary<object, object> items = new Dictionary<object, object>();

        private static object Key(object key)
        {
            return key is IConvertible && !(key is string) ? (object)Convert.ToDouble(key) : key;
        }

        public void add(object key, object item)
        {
            items.Add(Key(key), item);
        }

        public int count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// Setting a missing key adds it.
        /// </summary>
        public object this[object key]
        {
            get { object item; return items.TryGetValue(Key(key), out item) ? item : null; }
            set { items[Key(key)] = value; }
        }
    }
}
