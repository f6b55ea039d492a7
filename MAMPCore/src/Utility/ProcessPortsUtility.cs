using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace MAMPCore.Utility
{
    /// <summary>
    /// Used to get process name from used port, or port from process. Method is based on examples from internet.
    /// </summary>
    public static class ProcessPortsUtility
    {
        /// <summary>
        /// Get active process from it's port - mostly for processes which are not ours, and which are not free running in mamp
        /// </summary>
        /// <param name="port">port to check</param>
        /// <returns>name of process based on port</returns>
        public static string GetProcessNameByUsedPort(int port)
        {
            try
            {
                TcpTable tcpTable = ManagedIpHelper.GetExtendedTcpTable(true);
                if (tcpTable.Rows.Count() == 0) return "UNKNOWN";
                var row = tcpTable.Rows.First(x => x.State == TcpState.Listen && x.LocalEndPoint.Port == port);
                var proc = Process.GetProcessById(row.ProcessId);
                return proc.ProcessName;
            }
            catch (Exception)
            {
            }
            return "UNKNOWN";
        }
    }

    /// <summary>
    /// Processed from Windows API reference and remade in C# for useful TCP rows in app
    /// </summary>
    public class TcpTable : IEnumerable<TcpRow>
    {
        private IEnumerable<TcpRow> tcpRows;

        public TcpTable(IEnumerable<TcpRow> tcpRows)
        {
            this.tcpRows = tcpRows;
        }

        public IEnumerable<TcpRow> Rows
        {
            get { return tcpRows; }
        }

        public IEnumerator<TcpRow> GetEnumerator()
        {
            return tcpRows.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return tcpRows.GetEnumerator();
        }
    }

    // Used for port scanning of used ports
    public class TcpRow
    {
        private IPEndPoint localEndPoint;
        private IPEndPoint remoteEndPoint;
        private TcpState state;
        private int processId;

        /// <summary>
        /// The four port bytes are stored in network byte order inside a DWORD. Only bytes 1 and 2
        /// carry the port; bytes 3 and 4 are normally zero. Example: bytes 0x1F,0x90,0,0 give
        /// 0x1F90 = 8080. The address is passed as the raw DWORD, which IPEndPoint reads in network
        /// order.
        /// </summary>
        public TcpRow(IpHelper.TcpRow tcpRow)
        {
            this.state = tcpRow.state;
            this.processId = tcpRow.owningPid;

            int localPort = (tcpRow.localPort1 << 8) + tcpRow.localPort2 +
            (tcpRow.localPort3 << 24) + (tcpRow.localPort4 << 16);
            long localAddress = tcpRow.localAddr;
            this.localEndPoint = new IPEndPoint(localAddress, localPort);

            int remotePort = (tcpRow.remotePort1 << 8) + tcpRow.remotePort2 +
                (tcpRow.remotePort3 << 24) + (tcpRow.remotePort4 << 16);
            long remoteAddress = tcpRow.remoteAddr;
            this.remoteEndPoint = new IPEndPoint(remoteAddress, remotePort);
        }

        public IPEndPoint LocalEndPoint
        {
            get { return this.localEndPoint; }
        }

        public IPEndPoint RemoteEndPoint
        {
            get { return this.remoteEndPoint; }
        }

        public TcpState State
        {
            get { return this.state; }
        }

        public int ProcessId
        {
            get { return processId; }
        }
    }

    /// <summary>
    /// Helper for IP Table - internet processed
    /// </summary>
    public static class ManagedIpHelper
    {
        /// <summary>
        /// Gets the extended TCP table.
        /// </summary>
        /// <param name="sorted">if set to <c>true</c> [sorted].</param>
        /// <returns>List of TCP Rows</returns>
        public static TcpTable GetExtendedTcpTable(bool sorted)
        {
            // Standard two-call pattern. The first call with a null buffer fails and fills in the
            // required size; the second call fills the allocated buffer. An empty table is
            // returned if either call fails. The second call always sorts, whatever sorted is. 2
            // is AF_INET, so only IPv4 rows are returned.
            List<TcpRow> tcpRows = new List<TcpRow>();

            IntPtr tcpTable = IntPtr.Zero;
            int tcpTableLength = 0;

            if (IpHelper.GetExtendedTcpTable(tcpTable, ref tcpTableLength, sorted, 2, IpHelper.TcpTableType.OwnerPidAll, 0) != 0)
            {
                try
                {
                    tcpTable = Marshal.AllocHGlobal(tcpTableLength);
                    if (IpHelper.GetExtendedTcpTable(tcpTable, ref tcpTableLength, true, 2, IpHelper.TcpTableType.OwnerPidAll, 0) == 0)
                    {
                        IpHelper.TcpTable table = (IpHelper.TcpTable)Marshal.PtrToStructure(tcpTable, typeof(IpHelper.TcpTable));

                        // The rows start right after the leading count field, so the pointer moves
                        // past sizeof(count) and then one row size per row.
                        IntPtr rowPtr = (IntPtr)((long)tcpTable + Marshal.SizeOf(table.length));
                        for (int i = 0; i < table.length; ++i)
                        {
                            tcpRows.Add(new TcpRow((IpHelper.TcpRow)Marshal.PtrToStructure(rowPtr, typeof(IpHelper.TcpRow))));
                            rowPtr = (IntPtr)((long)rowPtr + Marshal.SizeOf(typeof(IpHelper.TcpRow)));
                        }
                    }
                }
                finally
                {
                    if (tcpTable != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(tcpTable);
                    }
                }
            }

            return new TcpTable(tcpRows);
        }
    }
}
