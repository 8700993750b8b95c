using System;

namespace AsrProvider.Model
{
    /// <summary>
    /// The client's identity sent to the speech platform's proxy (licence and self-training calls) as JSON.
    /// </summary>
    public class Author
    {
        public string ClientType { get; set; }
        public string HostName { get; set; } = Environment.MachineName;
        public string LicenseId { get; set; }
        public string Remark { get; set; }
    }
}
