/*
 * Declares COM-visible, read-write connection settings: a name, an access key and secret key pair,
 * and a region.
 */
using System.Runtime.InteropServices;

namespace WsAwsS3Ch
{
    [Guid("0CFBCBD7-085A-497E-9C6D-F146160CC1CC"), InterfaceType(ComInterfaceType.InterfaceIsDual), ComVisible(true)]
    public interface IConnectionProperties
    {
        string Name { get; set; }
        string AccessKey { get; set; }
        string SecretKey { get; set; }
        string Region { get; set; }
    }
}
