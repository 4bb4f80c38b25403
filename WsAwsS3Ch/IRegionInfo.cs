/*
 * Exposes a region's name and description to COM clients through a dual interface.
 */
using System.Runtime.InteropServices;

namespace WsAwsS3Ch
{
    [ComVisible(true)]
    [Guid("65B5A9E4-BB0F-40FF-9A0C-12C67225C3D9")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IRegionInfo
    {
        string Name { get; }

        string Description { get; }
    }
}
