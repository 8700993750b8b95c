namespace milefen.Court.Client.Service.Enums
{
    /// <summary>
    /// 专题推送状态
    /// </summary>
    public enum TopicState
    {
        /// <summary>
        /// 更新专题
        /// </summary>
        modTopic,
        /// <summary>
        /// 新增专题
        /// </summary>
        addTopic,
        /// <summary>
        /// 删除专题
        /// </summary>
        delTopic,
        /// <summary>
        /// 新增专题文件
        /// </summary>
        addTopicFile,
        /// <summary>
        /// 删除专题文件
        /// </summary>
        delTopicFile

    }
    
}
