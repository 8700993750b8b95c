using System;
using System.Windows.Forms;

namespace milefen.Court.Client.WordToHtml
{
    static class Program
    {
        /// <summary>
        /// args: 选项JSON、服务地址、页数、Word文档路径
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Arguments reach the form unchanged; nothing here checks their count or order.
            Application.Run(new WordPagesToHtml(args));
        }
    }
}
