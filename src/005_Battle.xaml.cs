/*
 * Code-behind for the battle page; it only builds the XAML-defined content and adds no logic of
 * its own.
 */
using NAudio.Wave;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using static BartenderShot.MainWindow;

namespace BartenderShot
{
    /// <summary>
    /// 005_Battle.xaml の相互作用ロジック
    /// </summary>
    public partial class _005_Battle : Page
    {
        public _005_Battle()
        {
            InitializeComponent();
        }
    }
}
