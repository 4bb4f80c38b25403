/*
 * COM-visible snapshot of one EC2 instance, built by AwsConnection.EnumVMs from the
 * DescribeInstances reply.
 */
using System;
using System.Runtime.InteropServices;

namespace WsAwsEc2Ch
{
	/// <summary>
	/// Represents managed VM instance
	/// </summary>
	[ComVisible(true)]
	[Guid("98206DC2-981C-485C-83AC-D54CB5124FC2")]
	[ClassInterface(ClassInterfaceType.None)]
	public class VMEntry : IVMEntry
	{
		/// <summary>
		/// Value of the instance's "Name" tag, or an empty string when it has none.
		/// </summary>
		public string Name { get; set; }

		public string Id { get; set; }
		public string State { get; set; }
		public string Architecture { get; set; }
		public string InstanceType { get; set; }
		public string PrivateIp { get; set; }
		public string PublicIp { get; set; }

		public string PublicDnsName { get; set; }

		public string PrivateDnsName { get; set; }

		public Array BlockDevices { get; set; }

		public int CpuCores { get; set; }
		/// <summary>
		/// Cores times threads per core, e.g. 2 cores with 2 threads each gives 4; it is 0 when CPU
		/// options are absent.
		/// </summary>
		public int CpuThreads { get; set; }
	}
}
