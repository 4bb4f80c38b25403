using System;
using System.Runtime.InteropServices;

namespace WsAwsS3Ch
{
    /// <summary>
    /// COM view of one version of an object, including delete markers.
    /// </summary>
    [Guid("5E7F7482-3446-4206-99A9-1413CAEED90A"), InterfaceType(ComInterfaceType.InterfaceIsDual), ComVisible(true)]
    public interface IVersionInfo
    {
        string Id { get; }
        bool IsLatest { get; }
        /// <summary>
        /// True for a delete marker rather than stored content.
        /// </summary>
        bool IsDeleted { get; }
        DateTime Modified { get; }
        double Size { get; }
    }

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
