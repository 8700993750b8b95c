/*
 * Reference-type models for document text counts and cursor positions. A FullTransformer carries
 * paragraph and page totals plus an AllParagraphs list of numbered paragraph contents.
 * HighFrequencyParagraph pairs two Location records with a same-paragraph flag. Constructors
 * create the nested objects, so they start non-null.
 */
using System.Collections.Generic;

namespace milefen.Court.Client.Office.CloudSynchronization
{
    public class FullTransformer
    {
        public FullTransformer()
        {
            // Created here so callers can add to pages.pageList right after construction without a
            // null check.
            pages = new AllParagraphs();
        }
        public int allparagraph { get; set; }

        public int allpage { get; set; }

        public AllParagraphs pages { get; set; }
    }

    public class AllParagraphs
    {
        public AllParagraphs()
        {
            pageList = new List<ParagraphInfo>();

        }
        public List<ParagraphInfo> pageList { get; set; }
    }

    public class ParagraphInfo
    {
        public int paragraph { get; set; }
        public string content { get; set; }

        public ParagraphInfo()
        {
        }
    }

    public class HighFrequencyParagraph
    {
        public HighFrequencyParagraph()
        {
            // Both locations exist from construction; their int fields start at 0 and content at
            // null.
            cursorLocation = new Location();
            iconLocaion = new Location();
        }

        public int allparagraph { get; set; }
        public int allpage { get; set; }

        /// <summary>
        /// 判断是否在相同段落  1为同段落  0为不同段落
        /// </summary>
        public int isSameparagraph { get; set; }

        /// <summary>
        /// 光标位置
        /// </summary>
        public Location cursorLocation { get; set; }

        /// <summary>
        /// 图标位置
        /// </summary>
        public Location iconLocaion { get; set; }


    }

    public class Location
    {
        public int paragraph { get; set; }

        public int page { get; set; }
        public int location { get; set; }

        public string content { get; set; }

        public Location()
        {
        }
    }
}
