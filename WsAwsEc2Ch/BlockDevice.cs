/*
 * COM-visible record of one instance's EBS device mapping: device name, volume status and volume
 * ID.
 */
using System.Runtime.InteropServices;

namespace WsAwsEc2Ch
{
	[ComVisible(true)]
	[Guid("E16D5C63-85FE-49FC-8E20-4F76D92068D3")]
	[ClassInterface(ClassInterfaceType.None)]
	public class BlockDevice : IBlockDevice
	{
		public string Name { get; set; }
		public string State  { get; set; }
		public string VolumeId { get; set; }
	}
}
