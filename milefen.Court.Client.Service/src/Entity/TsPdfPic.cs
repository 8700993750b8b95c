using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 卷宗图片页：消息里的pageNum从0起，CurrentPageNum从1起
    /// </summary>
    public class TsPdfPic
    {
        public TsPdfPic(JToken jToken)
        {
            id = jToken.Value<int>("id");
            jzid = jToken.Value<int>("jzid");
            picName = jToken.Value<string>("picName");
            picUrl = jToken.Value<string>("picUrl");
            mc = jToken.Value<string>("mc");
            pageNum = jToken.Value<int>("pageNum");
            // CurrentPageNum is one-based for display: pageNum 0 shows as page 1.
            CurrentPageNum = pageNum + 1;
        }

        public int id { get; set; }
        public int jzid { get; set; }
        public string picName { get; set; }
        public string picUrl { get; set; }
        public string mc { get; set; }
        public int pageNum { get; set; }
        public int CurrentPageNum { get; set; }
    }
}
