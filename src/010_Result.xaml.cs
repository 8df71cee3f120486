/*
 * Shows the result image chosen by the window's DisplayImageNumber, and returns to the main screen
 * when its button is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BartenderShot
{
    /// <summary>
    /// 010_Result.xaml の相互作用ロジック
    /// </summary>
    public partial class _010_Result : Page
    {
        public _010_Result()
        {
            InitializeComponent();

            MainWindow? win = Application.Current.Properties["window"] as MainWindow;

            if (win == null)
            {
                return;
            }

            BitmapImage bi = new BitmapImage();

            // Values 0 to 4, as set by the start page's result buttons, each load one image from
            // the Resource folder; BitmapImage requires UriSource to be set between BeginInit and
            // EndInit.
            switch (win.DisplayImageNumber)
            {
                case 0:
                    bi.BeginInit();
                    bi.UriSource = new Uri("/Resource/ba-ten_1P.jpg", UriKind.RelativeOrAbsolute);
                    bi.EndInit();
                    break;
                case 1:
                    bi.BeginInit();
                    bi.UriSource = new Uri("/Resource/ba-ten_2P.jpg", UriKind.RelativeOrAbsolute);
                    bi.EndInit();
                    break;
                case 2:
                    bi.BeginInit();
                    bi.UriSource = new Uri("/Resource/ba-ten_3.jpg", UriKind.RelativeOrAbsolute);
                    bi.EndInit();
                    break;
                case 3:
                    bi.BeginInit();
                    bi.UriSource = new Uri("/Resource/ba-ten_4.jpg", UriKind.RelativeOrAbsolute);
                    bi.EndInit();
                    break;
                case 4:
                    bi.BeginInit();
                    bi.UriSource = new Uri("/Resource/ba-ten_5.jpg", UriKind.RelativeOrAbsolute);
                    bi.EndInit();
                    break;
            }

            image.Source = bi;
            // Stretch.Fill scales the bitmap to the image control's size on both axes without
            // keeping its aspect ratio.
            image.Stretch = Stretch.Fill;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MainWindow? win = Application.Current.Properties["window"] as MainWindow;

            if (win == null)
            {
                return;
            }

            // Like the start page's model buttons, this sets the window's fade flags and delegate,
            // but here the delegate is SetMainWindow instead of SetBattleWindow.
            win.FadeOut = true;
            win.delegateFade = win.SetMainWindow;
            win.FadeIn = true;
        }
    }
}
