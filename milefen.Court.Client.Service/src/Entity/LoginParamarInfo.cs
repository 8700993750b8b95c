/*
 * Plain holder for a user name, a password, an integer status and a timeout string.
 */
namespace milefen.Court.Client.Service.Entity
{
    public class LoginParamarInfo
    {
        public string userName { get; set; }
        public string passWord { get; set; }
        public int status { get; set; }
        public string timeOut { get; set; }
    }
}
