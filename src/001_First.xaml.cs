/*
 * Runs the start page: its constructor shows a result button for each cleared day in the shared
 * MainWindow's config, and its click handlers act on that window, which they fetch from
 * Application.Current.Properties["window"]. A model button stores a level taken from its Tag and
 * points the window's fade delegate at SetBattleWindow. Each result button passes an index from 0
 * to 4 to CommonProcess, which stores it on the window and loads the result page into the window's
 * canvas.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BartenderShot
{
    /// <summary>
    /// 001_First.xaml の相互作用ロジック
    /// </summary>
    public partial class FirstPage : Page
    {
        public FirstPage()
        {
            InitializeComponent();

            // Every handler looks the window up the same way and stops when the stored entry is
            // not a MainWindow, so the page can still be built without one.
            MainWindow? win = Application.Current.Properties["window"] as MainWindow;

            if (win == null)
            {
                return;
            }

            Config? config = win.config;

            if (config is not null)
            {
                // Days map to buttons in order, ClearDay1 to btnResult001 through ClearDay5 to
                // btnResult005; a day that is not cleared leaves its button as the XAML sets it.
                if (config.ClearDay1)
                {
                    btnResult001.Visibility = Visibility.Visible;
                }
                if (config.ClearDay2)
                {
                    btnResult002.Visibility = Visibility.Visible;
                }
                if (config.ClearDay3)
                {
                    btnResult003.Visibility = Visibility.Visible;
                }
                if (config.ClearDay4)
                {
                    btnResult004.Visibility = Visibility.Visible;
                }
                if (config.ClearDay5)
                {
                    btnResult005.Visibility = Visibility.Visible;
                }

                // win.isWin is reset only when a config exists.
                win.isWin = false;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MainWindow? win = Application.Current.Properties["window"] as MainWindow;

            if (win == null)
            {
                return;
            }

            Button btn = sender as Button;

            // ボタンは複数だけどmodel1から5のボタンしか押さない
            win.FadeOut = true;
            // Convert.ToInt32 accepts the Tag as a string or a number, so a Tag of "3" gives level
            // 3.
            win.level = Convert.ToInt32(btn.Tag);
            win.delegateFade = win.SetBattleWindow;
            win.FadeIn = true;
        }

        private void btnResult001_Click(object sender, RoutedEventArgs e)
        {
            CommonProcess(0);
        }

        void CommonProcess(int displayImageNumber)
        {
            MainWindow? win = Application.Current.Properties["window"] as MainWindow;

            if (win == null)
            {
                return;
            }

            win.canvasMain.Children.Clear();

            win.canvasMain.Background = Brushes.AliceBlue;

            // This must be set before the Frame is added, because the result page's constructor
            // reads it to choose its image.
            win.DisplayImageNumber = displayImageNumber;

            // ページ遷移
            Uri uri = new Uri("/010_Result.xaml", UriKind.Relative);
            Frame frame = new Frame();
            frame.Source = uri;
            frame.Margin = new Thickness(0, 0, 0, 0);
            win.canvasMain.Children.Add(frame);
        }

        private void btnResult002_Click(object sender, RoutedEventArgs e)
        {
            CommonProcess(1);
        }

        private void btnResult003_Click(object sender, RoutedEventArgs e)
        {
            CommonProcess(2);
        }

        private void btnResult004_Click(object sender, RoutedEventArgs e)
        {
            CommonProcess(3);
        }

        private void btnResult005_Click(object sender, RoutedEventArgs e)
        {
            CommonProcess(4);
        }
    }
}
