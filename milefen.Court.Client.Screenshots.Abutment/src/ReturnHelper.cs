using Newtonsoft.Json;

namespace milefen.Court.Client.Screenshots.Abutment
{
    public class ReturnHelper
    {
        /// <summary>
        /// Both replies share one shape so front ends can switch on status alone.
        /// </summary>
        public static object Failed(string msg)
        {
            return new
            {
                actiontype = "reply",
                status = "failed",
                msg = msg
            };
        }

        public static object Success(string msg)
        {
            return new
            {
                actiontype = "reply",
                status = "success",
                msg = msg
            };
        }
    }
}
