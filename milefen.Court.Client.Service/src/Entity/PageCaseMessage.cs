/*
 * Carries a target page number and a list of case entries. listCase is null until something
 * assigns it.
 */
using System.Collections.Generic;

namespace milefen.Court.Client.Service.Entity
{
    public class PageCaseMessage
    {
        public PageCaseMessage()
        { }
        /// <summary>
        /// 跳转页面
        /// </summary>
        public int ToPage { get; set; }
        /// <summary>
        /// 案例信息列表
        /// </summary>
        public List<CaseMessage> listCase { get; set; }
    }
}
