/*
 * Pairs a region's system name, the form GetBySystemName accepts, with its display description for
 * COM clients.
 */
using System.Runtime.InteropServices;

namespace WsAwsS3Ch
{
    [Guid("6F3124CE-E781-4DD4-A32C-0EBD260E1498"), ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class RegionInfo : IRegionInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

}
