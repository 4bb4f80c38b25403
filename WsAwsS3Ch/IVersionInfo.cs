/*
 * Presents one object version to COM clients: its identifier, latest and deleted flags,
 * modification time and size.
 */
using System.Runtime.InteropServices;
using System;

namespace WsAwsS3Ch
{
    [ComVisible(true)]
    [Guid("E7B5C1D4-ADDC-4CF1-B280-79244F484EB2")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IVersionInfo
    {
        string Id { get; }

        bool IsLatest { get; }

        bool IsDeleted { get; }

        DateTime Modified { get; }

        double Size { get; }
    }
}
