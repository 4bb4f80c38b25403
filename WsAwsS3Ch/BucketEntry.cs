/*
 * Carries one bucket's name and creation date to COM clients: the dual interface exposes both
 * values read-only, while the class adds setters so the bucket listing can fill them.
 */
using System;
using System.Runtime.InteropServices;

namespace WsAwsS3Ch
{
    [Guid("2E49AC30-C905-449F-BCDA-7E37FBB08305"), InterfaceType(ComInterfaceType.InterfaceIsDual), ComVisible(true)]
    public interface IBucketEntry
    {
        string Name { get; }
        DateTime CreationDate { get; }
    }

    [Guid("2F690E63-EF9C-4843-B94D-96B5F53062DF"), ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class BucketEntry : IBucketEntry
    {
        public string Name { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
