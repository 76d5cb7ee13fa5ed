/*
 * An ordered collection of description/value pairs stored in an untyped list, with lookup by
 * position or by stored value. Its own enumerator walks the positions through the indexer, so
 * enumeration yields the stored EnumeratedValue items in insertion order.
 */
using System;
using System.Collections.Generic;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger
{
    public class EnumeratedValueList : System.Collections.ICollection
    {
        private System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

        public void Add(string description, object value)
        {
            arrayList.Add(new EnumeratedValue(description, value));
        }

        public EnumeratedValue this[int index]
        {
            get { return (EnumeratedValue)arrayList[index]; }
        }

        /// <summary>
        /// A linear search compares each entry's Value with Equals. When values repeat, the first
        /// match wins, and null comes back when nothing matches. For example, with entries ("Off",
        /// 0) and ("On", 1), looking up 1 returns the "On" entry.
        /// </summary>
        public EnumeratedValue this[object value]
        {
            get
            {
                foreach (EnumeratedValue ev in arrayList)
                {
                    if (ev.Value.Equals(value))
                        return ev;
                }
                return null; ;
            }
        }

        public string GetDescription(int index)
        {
            return this[index].Description;
        }

        public object GetValue(int index)
        {
            return this[index].Value;
        }

        #region ICollection Members

        public System.Collections.IEnumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        public object SyncRoot
        {
            get { return arrayList; }
        }

        public bool IsSynchronized
        {
            get { return arrayList.IsSynchronized; }
        }

        public int Count
        {
            get { return arrayList.Count; }
        }

        public void CopyTo(System.Array array, int index)
        {
            arrayList.CopyTo(array, index);
        }

        /// <summary>
        /// Keeps a cursor that starts at -1, before the first item, and Current reads through the
        /// list's position indexer.
        /// </summary>
        private class Enumerator : System.Collections.IEnumerator
        {
            EnumeratedValueList enumeratedValueList;
            int index;

            public Enumerator(EnumeratedValueList enumeratedValueList)
            {
                this.enumeratedValueList = enumeratedValueList;
                index = -1;
            }

            public Object Current
            {
                get { return enumeratedValueList[index]; }
            }

            /// <summary>
            /// Advances only while another item exists. With three items the cursor goes 0, 1, 2,
            /// and the fourth call returns false, leaving the cursor at 2.
            /// </summary>
            public bool MoveNext()
            {
                if (index < enumeratedValueList.Count - 1)
                {
                    index++;
                    return true;
                }
                else
                    return false;
            }

            public void Reset()
            {
                index = -1;
            }
        }

        #endregion

    }
}
