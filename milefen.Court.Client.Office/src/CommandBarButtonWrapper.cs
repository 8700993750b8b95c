using System;
using Microsoft.Office.Core;

namespace milefen.Court.Client.Office
{
    /// <summary>
    /// command bar button包装类，方便以后直接添加新命令
    /// </summary>
    internal class CommandBarButtonWrapper
    {
        /// <summary>
        /// button
        /// </summary>
        public CommandBarButton Button { get; set; }
        /// <summary>
        /// button 处理程序
        /// </summary>
        public Action Handler { get; set; }
        /// <summary>
        /// button 名称
        /// </summary>
        public string Name { get; set; }
    }
}
