using System;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Windows' IP Helper (iphlpapi.dll): the table of TCP connections with the process owning
    /// each, for ProcessPortsUtility. Elsewhere the library is missing and the call throws.
    /// </summary>
    public static class IpHelper
    {
        [DllImport("iphlpapi.dll", SetLastError = true)]
        public static extern int GetExtendedTcpTable(IntPtr tcpTable, ref int tcpTableLength, bool sort, int ipVersion, TcpTableType tcpTableType, int reserved);

        public enum TcpTableType
        {
            BasicListener,
            BasicConnections,
            BasicAll,
            OwnerPidListener,
            OwnerPidConnections,
            OwnerPidAll,
            OwnerModuleListener,
            OwnerModuleConnections,
            OwnerModuleAll,
        }

        /// <summary>
        /// MIB_TCPTABLE_OWNER_PID: the row count, followed by the rows.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TcpTable
        {
            public uint length;
            public TcpRow row;
        }

        /// <summary>
        /// MIB_TCPROW_OWNER_PID: the ports as four bytes each, in network order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TcpRow
        {
            public TcpState state;
            public uint localAddr;
            public byte localPort1;
            public byte localPort2;
            public byte localPort3;
            public byte localPort4;
            public uint remoteAddr;
            public byte remotePort1;
            public byte remotePort2;
            public byte remotePort3;
            public byte remotePort4;
            public int owningPid;
        }
    }
}
