/*
 * Turns a JSON message holding paragraph and page counts, plus optional cursor and icon positions,
 * into a BusyParagraphObject. TryParse reads each key only when it is present, so an absent key
 * leaves the matching property at 0 or null. If any read throws, TryParse returns false but still
 * hands back the partly filled object.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class BusyParagraphObject
    {
        public BusyParagraphObject()
        {
        }
        public static bool TryParse(JObject json, out BusyParagraphObject tf)
        {
            tf = new BusyParagraphObject();
            try
            {
                if (json["allparagraph"] != null)
                {
                    tf.Allparagraph = json.Value<int>("allparagraph");
                }

                if (json["allpage"] != null)
                {
                    tf.Allpage = json.Value<int>("allpage");
                }

                // isSameparagraph is read before cursorLocation because its value is passed to the
                // cursor object's constructor. Swapping the order would pass 0.
                if (json["isSameparagraph"] != null)
                {
                    tf.IsSameParagraph = json.Value<int>("isSameparagraph");
                }

                // HasValues is false for an empty object or array, so an empty cursorLocation is
                // skipped and TextCursorLocationObject stays null.
                if (json["cursorLocation"] != null && json["cursorLocation"].HasValues)
                {
                    TextCursorLocationObject cursorLocation = new TextCursorLocationObject(json["cursorLocation"], tf.IsSameParagraph);
                    cursorLocation.IsSameParagraph = tf.IsSameParagraph;
                    tf.TextCursorLocationObject = cursorLocation;
                }

                if (json["iconLocaion"] != null && json["iconLocaion"].HasValues)
                {
                    TextIconLocaionObject _locaionObj = new TextIconLocaionObject(json["iconLocaion"]);
                    tf.TextIconLocaionObject = _locaionObj;
                }


                return true;
            }
            catch
            {
                return false;
            }
        }
        public int Allparagraph
        {
            get;
            set;
        }
        public int Allpage
        {
            get;
            set;
        }

        public TextCursorLocationObject TextCursorLocationObject { get; set; }

        public TextIconLocaionObject TextIconLocaionObject { get; set; }

        public int IsSameParagraph { get; set; }
    }
}
