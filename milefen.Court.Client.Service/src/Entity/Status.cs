/*
 * Maps a training status code to a Chinese label: "0", "1" and "2" have labels; any other value,
 * including null, gives "".
 */
namespace milefen.Court.Client.Service.Entity
{
    class Status
    {
        public static string PrintStatus(string status)
        {
            switch (status)
            {
                case "0":
                    return "未训练";
                case "1":
                    return "训练中";
                case "2":
                    return "训练完成";
                default:
                    return "";
            }
        }
    }
}
