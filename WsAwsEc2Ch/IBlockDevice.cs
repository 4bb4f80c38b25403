/*
 * COM-visible dual interface that exposes a block device's name, state and volume ID as read-write
 * strings.
 */
using System;
using System.Runtime.InteropServices;

namespace WsAwsEc2Ch
{
    [Guid("35BFCA16-DAE9-4CD9-9567-7BA2C7BA2AB7")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IBlockDevice
    {
        string Name { get; set; }
        string State { get; set; }
        string VolumeId { get; set; }
    }
}
