/*
 * COM-visible dual interface that holds one connection's settings (a name, access key, secret key
 * and region) as read-write strings for COM callers.
 */
using System.Runtime.InteropServices;

namespace WsAwsEc2Ch
{
    [Guid("0D3F490A-F834-4556-8AD2-F9E589B5D2ED")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IConnectionProperties
    {
        string Name { get; set; }
        string AccessKey { get; set; }
        string SecretKey { get; set; }
        string Region { get; set; }
    }
}
