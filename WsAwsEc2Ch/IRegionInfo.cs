/*
 * Read-only COM dual interface that describes a region by its name and description.
 */
using System.Runtime.InteropServices;

namespace WsAwsEc2Ch
{
    [Guid("8A69F07B-13F2-4021-A119-49AEFB3045D7")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    interface IRegionInfo
    {
        string Name { get; }
        string Description { get; }
    }
}
