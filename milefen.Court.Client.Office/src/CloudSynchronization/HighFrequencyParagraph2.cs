namespace milefen.Court.Client.Office.CloudSynchronization
{
    /// <summary>
    /// Value-type counterpart of HighFrequencyParagraph; both locations default to zero fields and
    /// a null content.
    /// </summary>
    public struct HighFrequencyParagraph2
    {
        public int allparagraph;

        public int allpage;

        /// <summary>
        /// 判断是否在相同段落  1为同段落  0为不同段落
        /// </summary>
        public int isSameparagraph;

        /// <summary>
        /// 光标位置
        /// </summary>
        public Location2 cursorLocation;

        /// <summary>
        /// 图标位置
        /// </summary>
        public Location2 iconLocaion;
    }

    public struct Location2
    {
        public int paragraph;

        public int page;

        public int location;

        public string content;
        /// <summary>
        /// 判断选中字数大于0 需要时时传递 
        /// </summary>
        public int SelectionLength;
    }
}
