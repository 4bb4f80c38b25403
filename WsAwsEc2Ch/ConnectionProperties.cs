using System.Runtime.InteropServices;

namespace WsAwsEc2Ch
{
	/// <summary>
	/// Credentials and region of one host; the host creates it and hands it to AddHost.
	/// </summary>
	[ComVisible(true)]
	[Guid("5C1B7E0F-3A42-4C8D-9E61-2F7A0B9D4E13")]
	[ClassInterface(ClassInterfaceType.None)]
	public class ConnectionProperties : IConnectionProperties
	{
		public string Name { get; set; }
		public string AccessKey { get; set; }
		public string SecretKey { get; set; }
		public string Region { get; set; }
	}
}
