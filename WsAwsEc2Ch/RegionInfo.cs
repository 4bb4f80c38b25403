using System.Runtime.InteropServices;

namespace WsAwsEc2Ch
{
	/// <summary>
	/// Represents AWS region description
	/// </summary>
	[ComVisible(true)]
	[Guid("F5ED3A28-3308-4571-8DF2-2D89E7E8FA40")]
	[ClassInterface(ClassInterfaceType.None)]
	public class RegionInfo : IRegionInfo
	{
		/// <summary>
		/// Region system name
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Region description/alias
		/// </summary>
		public string Description { get; set; }
	}
}
