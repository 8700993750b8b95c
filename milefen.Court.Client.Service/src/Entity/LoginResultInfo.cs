/*
 * Describes a login outcome: a success flag, a Token wrapper around the token string, and a
 * LoginError with a code and a message.
 */
namespace milefen.Court.Client.Service.Entity
{
    public class LoginResultInfo
    {
        public bool Result { get; set; }

        public Token Token { get; set; }

        public LoginError Error { get; set; }
    }
    public class Token
    {
        public string token { get; set; }
    }
    public class LoginError
    {
        public string code { get; set; }

        public string msg { get; set; }
    }
}
