/*
 * Code-behind for a MetroWindow that only loads its XAML-defined content and contains no logic.
 */
using MahApps.Metro.Controls;
using MyLog;
using System.Windows;
using System.Windows.Controls;

namespace AddInUI.Study
{
    /// <summary>
    /// Test.xaml 的交互逻辑
    /// </summary>    
    public partial class Test : MetroWindow
    {
        public Test()
        {
            InitializeComponent();
        }
    }
}
