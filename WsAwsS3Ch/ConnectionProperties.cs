using System.Runtime.InteropServices;

namespace WsAwsS3Ch
{
    /// <summary>
    /// Credentials and region of one host; the host creates it and hands it to AddHost.
    /// </summary>
    [Guid("A3E8D2C4-61F0-4B7A-8C95-D04E7F1B2A66"), ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class ConnectionProperties : IConnectionProperties
    {
        public string Name { get; set; }
        public string AccessKey { get; set; }
        public string SecretKey { get; set; }
        public string Region { get; set; }
    }
}
