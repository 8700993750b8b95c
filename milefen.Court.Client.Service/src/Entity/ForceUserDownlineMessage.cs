/*
 * Plain holder of an IP, a user name and a token, with no parsing of its own.
 */
namespace milefen.Court.Client.Service.Entity
{
    public class ForceUserDownlineMessage
    {
        public ForceUserDownlineMessage()
        {
        }
        public string IP { get; set; }
        public string UserName { get; set; }
        public string Token { get; set; }
    }
}
