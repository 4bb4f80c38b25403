/*
 * Describes one object version for COM clients: its ID, whether it is the latest, whether it is a
 * delete marker, its modified time and its size.
 */
using System;
using System.Runtime.InteropServices;

namespace WsAwsS3Ch
{
    [Guid("02391D9F-3267-4CA0-B486-C4494C0A8708"), ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class VersionInfo : IVersionInfo
    {
        public string Id { get; set; }
        public bool IsLatest { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime Modified { get; set; }
        public double Size { get; set; }
    }
}
