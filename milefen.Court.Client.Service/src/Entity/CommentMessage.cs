namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// Holds one comment over a range of text, from (StartPara, StartFont) to (EndPara, EndFont).
    /// The length is stored separately and is not derived from these bounds.
    /// </summary>
    public class CommentMessage
    {
        public CommentMessage()
        { }
        /// <summary>
        /// 批注起始段落
        /// </summary>
        public int StartPara
        {
            get;
            set;
        }

        /// <summary>
        /// 批注结束段落
        /// </summary>
        public int EndPara
        {
            get;
            set;
        }
        /// <summary>
        /// 批注开始字符位
        /// </summary>
        public int StartFont
        {
            get;
            set;
        }
        /// <summary>
        /// 批注结束字符位
        /// </summary>
        public int EndFont
        {
            get;
            set;
        }
        /// <summary>
        /// 批注长度
        /// </summary>
        public int CommmentLength
        {
            get;
            set;
        }
        /// <summary>
        /// 批注人
        /// </summary>
        public string CommentPerson
        {
            get;
            set;
        }
        /// <summary>
        /// 批注
        /// </summary>
        public string CommentContent
        {
            get;
            set;
        }
        /// <summary>
        /// 是否删除
        /// </summary>
        public bool IsDeleted
        {
            get;
            set;
        }
        /// <summary>
        /// 是否修改过
        /// </summary>
        public bool IsModified
        {
            get;
            set;
        }
        /// <summary>
        /// 之前的批注内容
        /// </summary>
        public string LastContent
        {
            get;
            set;
        }
    }
}
