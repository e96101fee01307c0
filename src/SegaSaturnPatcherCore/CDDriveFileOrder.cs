/*
 * Holds a file's full name together with an index and an XA mode value, all settable after
 * construction.
 */
using System;

namespace SegaSaturnPatcher
{
    public class CDDriveFileOrder
    {
        public string FullName { get; set; }
        public int Index { get; set; }
        public int XAMode { get; set; }

        public CDDriveFileOrder(string fullName, int index, int xamode)
        {
            FullName = fullName;
            Index = index;
            XAMode = xamode;
        }
    }
}
