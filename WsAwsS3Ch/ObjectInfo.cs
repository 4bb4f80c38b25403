/*
 * Describes one S3 object for COM clients, as filled by the listing and metadata queries: its key,
 * size in bytes held as a double, last-modified time and whether the key ends with a slash.
 */
using System;
using System.Runtime.InteropServices;

namespace WsAwsS3Ch
{
    [Guid("4F5A6263-C85E-4E16-BB63-2A9537F26BB0"), InterfaceType(ComInterfaceType.InterfaceIsDual), ComVisible(true)]
    public interface IObjectInfo
    {
        string Key { get; }
        double Size { get; }
        DateTime Modified { get; }
        bool IsFolder { get; }
    }

    [Guid("3CBBC80D-47E2-486D-A131-77366E9A0BBF"), ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class ObjectInfo : IObjectInfo
    {
        public string Key { get; set; }
        public double Size { get; set; }
        public DateTime Modified { get; set; }
        public bool IsFolder { get; set; }
    }
}
