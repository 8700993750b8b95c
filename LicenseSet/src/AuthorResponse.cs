/*
 * Holds an authorization reply's code, message and success flag; get500 builds a fresh failed
 * reply with code "500" on each call.
 */
namespace LicenseSet
{
    public class AuthorResponse
    {
        public string code;
        public string msg;
        public bool success;

        public static AuthorResponse get500()
        {
            AuthorResponse ar = new AuthorResponse();
            ar.code = "500";
            ar.msg = "认证出错";
            ar.success = false;
            return ar;
        }
    }
}
