/*
 * Read-only COM dual interface for one virtual machine: its identifiers, state, architecture,
 * instance type, addresses, DNS names and CPU counts.
 */
using System;
using System.Runtime.InteropServices;

namespace WsAwsEc2Ch
{
    [Guid("2563E0AA-0308-421E-9BB2-51674E3CA4F2")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IVMEntry
    {
        string Id { get; }
        string Name { get; }
        string State { get; }
        string Architecture { get; }
        string InstanceType { get; }
        string PrivateIp { get; }
        string PublicIp { get; }
        string PublicDnsName { get; }
        string PrivateDnsName { get; }
        /// <summary>
        /// Marshaled as a SAFEARRAY of IDispatch, so COM clients receive each element as a dispatch
        /// object.
        /// </summary>
        Array BlockDevices { [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DISPATCH)] get; }
        Int32 CpuCores { get; }
        Int32 CpuThreads { get; }
    }
}
