// Stand-in for System.Management.ManagementObjectCollection: the rows a WQL query returned.
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementBaseObject> rows;

        internal ManagementObjectCollection(List<ManagementBaseObject> rows)
        {
            this.rows = rows;
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(rows);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            foreach (ManagementBaseObject row in rows)
                row.Dispose();
        }

        public class ManagementObjectEnumerator : IEnumerator, IDisposable
        {
            private readonly List<ManagementBaseObject> rows;
            private int index = -1;

            internal ManagementObjectEnumerator(List<ManagementBaseObject> rows)
            {
                this.rows = rows;
            }

            public ManagementBaseObject Current
            {
                get
                {
                    if (index < 0 || index >= rows.Count)
                        throw new InvalidOperationException();
                    return rows[index];
                }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                if (index < rows.Count)
                    index++;
                return index < rows.Count;
            }

            public void Reset()
            {
                index = -1;
            }

            /// <summary>
            /// Empty here; the real enumerator releases its WMI enumeration when disposed.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }
}
