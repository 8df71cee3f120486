/*
 * Runs a small WPF dodge-and-shoot game inside one window. A black cover on the fade canvas wipes
 * down and back up on a 60 Hz timer, and a one-shot delegate swaps the content of canvasMain while
 * the screen is black. The first swap loads or creates configFile.xml and shows the menu page in a
 * Frame. SetBattleWindow lays out a battle, and StartBattle starts four timers for the level's
 * bartender pattern, bullet movement and hits, sound playback, and WASD movement. Hit points live
 * only as the text of two named TextBlocks, and BattleCommonProcess ends the battle, saves a
 * cleared flag on a win, and fades back to the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;


namespace BartenderShot
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        // ウィンドウサイズ
        public int sizeClientWinWidth;
        /// <summary>
        /// Both values are written only by canvasTop_SizeChanged, truncated to whole pixels, and
        /// stay 0 until the first size change arrives. They bound the bartender's random walk,
        /// decide when bullets count as off screen, center the sprites and the intro box, and set
        /// the height the fade cover must reach.
        /// </summary>
        public int sizeClientWinHeight;

        // 英語
        public bool isEng;
        
        // 難易度
        public int level;

        // 基本のサイズ
        public int baseWidth = 800;
        public int battleWidth = 1200;
        /// <summary>
        /// Width given to the fade rectangle: 1200 against the 800-pixel window width set in
        /// Window_Initialized, so the cover is wider than the client area.
        /// </summary>
        public int maxWidth = 1200;
        /// <summary>
        /// Window_Initialized applies this and baseWidth as the fixed outer window size and also
        /// passes them into the DataContext.
        /// </summary>
        public int baseHeight = 800;

        // 変更するやつ
        public System.Media.SoundPlayer soundPlayerOld = new System.Media.SoundPlayer();
        public System.Media.SoundPlayer soundPlayerNew = new System.Media.SoundPlayer();


        // タイマー
        public System.Windows.Threading.DispatcherTimer TimerBattle = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Like TimerBattle, TimerSE and TimerMove, this instance is replaced by a new timer in
        /// each StartBattle. The field holds the most recent one, and that is the one
        /// BattleCommonProcess and the Closing handlers stop.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer TimerBattleCommon = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Ticks every 0.1 s once StartBattle runs. On each tick it plays at most one queued sound,
        /// passed in through flagPlaySE and se.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer TimerSE = new System.Windows.Threading.DispatcherTimer();


        // カウンター
        public int TimerCount;

        // bul
        public List<ClassBullet> ListClassBullet = new List<ClassBullet>();

        // マオーの発射カウンター
        public int MaouShotCount = 0;


        // ステータス
        public Status Status;

        // ゲームが終了したら勝利判定する
        public bool isWin = false;

        // どのイメージを表示するか
        public int DisplayImageNumber = 0;


        // フェードアウトしたら trueにしてくれ
        public bool FadeOut = false;
        // タイマーとかで使ってる判定用
        public bool FadeOutFlag = false;

        // フェードインだよ
        public bool FadeIn;
        /// <summary>
        /// FadeOut and FadeIn are requests set by callers. TimerActionFade copies each into its
        /// Flag partner when that phase begins and clears both of the pair when the cover is full
        /// or gone. Setting both requests at once gives the order fade-out, delegate, fade-in,
        /// because the fade-out branch returns early on every tick until it finishes.
        /// </summary>
        public bool FadeInFlag;

        //　そしてデリゲート
        public DelegateFade delegateFade;
        /// <summary>
        /// A DelegateFade stored in delegateFade runs once, on the first fade-timer tick after a
        /// fade-out completes, and is then set to null. That is the moment the screen is fully
        /// black, so the content of canvasMain can be swapped unseen.
        /// </summary>
        public delegate void DelegateFade();

        // SE
        public bool flagPlaySE = false;
        /// <summary>
        /// Written together with flagPlaySE by CheckAttack and CheckAttackRec on every hit, and
        /// read by MethodTimerSE. When several hits land inside one 0.1 s SE tick, only the last
        /// hit's sound plays, and only once.
        /// </summary>
        public SE se;

        // 構成ファイル
        public Config config;
        // ファイルのパス
        private readonly string PathConfigFile = System.IO.Path.Combine(Environment.CurrentDirectory, "configFile.xml");

        // 各名前
        public string NameCanvasMain = "canvasMain";
        /// <summary>
        /// These strings become the Name of elements added to canvasMain and are later found with
        /// LogicalTreeHelper.FindLogicalNode, which searches the logical tree under canvasMain.
        /// Each must be a valid element name and distinct within that tree, or a lookup returns the
        /// wrong element or null.
        /// </summary>
        public string NameMaou = "NameMaou";
        public string NameBartender = "Bartender";
        public string NameMaouCanvas = "NameMaouCanvas";
        public string NameBartenderCanvas = "NameBartenderCanvas";
        /// <summary>
        /// The two HP TextBlocks store hit points only as their displayed text. Every read parses
        /// that text with Convert.ToInt32, and every hit writes the decremented value back as a
        /// string.
        /// </summary>
        public string NameBartenderHp = "NameBartenderHp";
        public string NameYourHp = "NameYourHp";
        public string NameBorder = "NameBorder";
        /// <summary>
        /// Read once in Window_Initialized into an anonymous DataContext object. That object's
        /// values are fixed at creation and raise no change notice, so changing isEng afterwards
        /// updates no binding.
        /// </summary>
        public string GameTitle
        {
            get
            {
                return isEng ? "MixHit ShotGun" : "";
            }
        }

        // キーイベント
        private bool _flagKeyDown;
        /// <summary>
        /// Latch for the Space key. Window_KeyDown sets it on the first Space press and ignores
        /// further Space key-downs, including auto-repeat, until Window_KeyUp clears it. Releasing
        /// any key during battle clears it, not only Space.
        /// </summary>
        public bool FlagKeyDown
        {
            get { return _flagKeyDown; }
            set { _flagKeyDown = value; }
        }
        /// <summary>
        /// Held state of the movement keys, set on key-down and cleared on key-up during battle.
        /// MethodTimerMove reads these on every tick, so movement lasts as long as a key is held
        /// rather than happening once per key event.
        /// </summary>
        private bool _flagKeyDownA = false;
        private bool _flagKeyDownW = false;
        private bool _flagKeyDownS = false;
        private bool _flagKeyDownD = false;

        /// <summary>
        /// InitializeComponent must run before any handler touches canvasMain or fade, which every
        /// other method here uses.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Fixes the window at 800 by 800 with no resizing, publishes the title and size through an
        /// anonymous DataContext, and paints canvasMain black. Any exception is shown as error
        /// number 1 and then rethrown, so initialization still fails instead of continuing half
        /// built.
        /// </summary>
        private void Window_Initialized(object sender, EventArgs e)
        {
            try
            {
                ResizeMode = ResizeMode.NoResize;
                Width = baseWidth;
                Height = baseHeight;
                DataContext = new
                {
                    GameTitle = this.GameTitle,
                    WindowWidth = baseWidth,
                    WindowHeight = baseHeight,
                };
                // Black here matches the cover, so the screen looks unchanged when the first
                // fade-out completes over it.
                canvasMain.Background = Brushes.Black;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error.Number is 1:" + Environment.NewLine + ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Starts the fade timer, which runs for the window's lifetime, and queues the startup
        /// sequence. The cover wipes down, MainWindowContentRendered loads the config and shows the
        /// menu while the screen is black, and the cover wipes back up. Errors are reported as
        /// number 2 and rethrown.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                //タイマー
                System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
                // One tick per 1/60 s nominally. Each tick moves the cover 50 pixels, so a full
                // wipe of an 800-pixel client takes 16 ticks, plus the one tick that creates the
                // rectangle.
                timer.Interval = TimeSpan.FromSeconds(1.0 / 60.0);
                timer.Tick += (x, s) => { TimerActionFade(); };
                // The timer lives only in a local variable, so this Closing handler is the only
                // place that stops it.
                this.Closing += (x, s) => { timer.Stop(); };
                timer.Start();

                // All three are set together. TimerActionFade's branch order, not the order of
                // these assignments, is what makes the delegate run between the two phases.
                FadeOut = true;
                delegateFade = MainWindowContentRendered;
                FadeIn = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error.Number is 2:" + Environment.NewLine + ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Loads configFile.xml from the current working directory into config, creating the file
        /// first when it is absent. It then raises canvasMain, adds a window border and shows the
        /// menu. It is installed as the fade delegate in Window_ContentRendered, so it runs while
        /// the cover hides the screen.
        /// </summary>
        public void MainWindowContentRendered()
        {
            var configPath = PathConfigFile;

            // A missing file is created from a fresh Config whose ClearDay properties are all
            // forced to false, so no stage starts out cleared.
            if (!System.IO.File.Exists(configPath))
            {
                var clearObject = new Config();

                // Reflection picks every public property whose name begins with ClearDay. SetValue
                // with false throws if any such property cannot accept a bool value.
                var notExistPropertyInfo = typeof(Config).GetProperties()
                    .Where(p => p.Name.StartsWith("ClearDay"));

                var configXmlSerializer = new System.Xml.Serialization.XmlSerializer(clearObject.GetType());

                foreach (var pi in notExistPropertyInfo)
                {
                    pi.SetValue(clearObject, false);
                }

                // FileMode.Create replaces any existing file, truncating it, before the serializer
                // writes the XML.
                using (var fs = new System.IO.FileStream(configPath, System.IO.FileMode.Create))
                {
                    configXmlSerializer.Serialize(fs, clearObject);
                }

                // Reading the file straight back gives config exactly what was written. If
                // Deserialize returned null, config would keep its earlier value, which is null on
                // the first run.
                using (var fs = new System.IO.FileStream(configPath, System.IO.FileMode.Open))
                {
                    var obj = configXmlSerializer.Deserialize(fs);
                    if (obj != null)
                    {
                        this.config = (Config)obj;
                    }
                }

            }
            else
            {
                // A default Config is set first so config is not null even when Deserialize
                // returns null. A malformed file makes Deserialize throw instead, and nothing in
                // this method catches that.
                this.config = new Config();

                var configXmlSerializer = new System.Xml.Serialization.XmlSerializer(this.config.GetType());

                using (var fs = new System.IO.FileStream(configPath, System.IO.FileMode.Open))
                {
                    var obj = configXmlSerializer.Deserialize(fs);
                    if (obj != null)
                    {
                        this.config = (Config)obj;
                    }
                }
            }

            // 99 keeps canvasMain under the fade canvas, which TimerActionFade raises to 100 so
            // the black cover draws on top.
            Canvas.SetZIndex(canvasMain, 99);
            // Switches the window to a standard single-border frame just before the menu content
            // appears.
            WindowStyle = WindowStyle.SingleBorderWindow;
            SetMainWindow();
        }

        /// <summary>
        /// Replaces everything on canvasMain with a Frame that navigates to the 001_First.xaml
        /// page. It also stores this window in Application.Current.Properties under the key window.
        /// Clearing the canvas drops any battle elements and bullet shapes left from a finished
        /// battle.
        /// </summary>
        public void SetMainWindow()
        {
            // Clearing removes every child, including any Frame from an earlier call, so repeated
            // calls do not stack pages.
            canvasMain.Children.Clear();

            // 背景色を設定
            canvasMain.Background = System.Windows.Media.Brushes.AliceBlue;

            // The relative URI is resolved as a resource of the application, so the page must be
            // compiled into the assembly at that path.
            System.Uri uriMainWindow = new System.Uri("/001_First.xaml", UriKind.Relative);
            Frame frameMainWindow = new Frame();
            frameMainWindow.Source = uriMainWindow;
            // Right is left unset and defaults to 0, like every side of a default Thickness, so
            // the Frame sits at the canvas origin.
            frameMainWindow.Margin = new System.Windows.Thickness()
            {
                Left = 0,
                Top = 0,
                Bottom = 0,
            };
            canvasMain.Children.Add(frameMainWindow);

            // Each call overwrites this entry with the same window instance.
            System.Windows.Application.Current.Properties["window"] = this;
        }
        /// <summary>
        /// Builds the pre-battle screen for the current level: the battle page in a Frame, HP
        /// labels and values, the player and bartender sprites, and a dialogue box whose button
        /// starts the battle. It only lays out elements; no battle timer runs until StartBattle.
        /// </summary>
        public void SetBattleWindow()
        {
            canvasMain.Children.Clear();
            // The bullet list is emptied along with the canvas, so bullets left from the previous
            // battle are not moved or hit-tested once the new battle's timers start.
            ListClassBullet.Clear();
            // Window_KeyUp clears these only in Battle, so a key let go after the last battle ended
            // would still read as held here.
            _flagKeyDownA = _flagKeyDownW = _flagKeyDownS = _flagKeyDownD = FlagKeyDown = false;

            // The Frame is added first, and the HP text and sprites are added to canvasMain after
            // it, so they draw above the page.
            System.Uri uriMainWindow = new System.Uri("/005_Battle.xaml", UriKind.Relative);
            Frame frameMainWindow = new Frame();
            frameMainWindow.Source = uriMainWindow;
            frameMainWindow.Margin = new System.Windows.Thickness()
            {
                Left = 0,
                Top = 0,
                Bottom = 0,
            };
            canvasMain.Children.Add(frameMainWindow);
            canvasMain.Background = System.Windows.Media.Brushes.AliceBlue;


            // The fixed labels sit at Left 5. The value TextBlocks sit at Left 105 on the same
            // rows: Top 5 for the bartender and Top 30 for the player.
            TextBlock textBlockBartenderHp = new TextBlock()
            {
                Text = "バーテンダーの体力：",
                Width = 100,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Margin = new System.Windows.Thickness()
                {
                    Left = 5,
                    Top = 5,
                }
            };

            // Starting HP of the bartender by level: 0 gives 20, 1 and 2 give 30, 3 and 4 give 40.
            // Any other level leaves the text empty. The Name makes the value findable as
            // NameBartenderHp.
            TextBlock textBlockBartenderHpRi = new TextBlock()
            {
                Text = level == 0 ? "20" : level == 1 ? "30" : level == 2 ? "30" : level == 3 ? "40" : level == 4 ? "40" : "",
                Width = 100,
                Name = NameBartenderHp,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Margin = new System.Windows.Thickness()
                {
                    Left = 105,
                    Top = 5,
                }
            };

            TextBlock textBlockMaouHp = new TextBlock()
            {
                Text = "貴方の体力：",
                Width = 100,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Margin = new System.Windows.Thickness()
                {
                    Left = 5,
                    Top = 30,
                }
            };
            // Starting HP of the player by level: 0 gives 20, 1 gives 30, 2 gives 40, and 3 and 4
            // give 50.
            TextBlock textBlockMaouHpRi = new TextBlock()
            {
                Text = level == 0 ? "20" : level == 1 ? "30" : level == 2 ? "40" : level == 3 ? "50" : level == 4 ? "50" : "",
                Width = 100,
                Name = NameYourHp,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                Margin = new System.Windows.Thickness()
                {
                    Left = 105,
                    Top = 30,
                }
            };

            // The pack URI loads dot_maou.png from the application's Resource folder, and the
            // ImageBrush paints it inside a 30-pixel circle.
            ImageBrush imageBrushMaou = new ImageBrush();
            imageBrushMaou.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/Resource/dot_maou.png", UriKind.RelativeOrAbsolute));
            // The player sprite is placed with Margin rather than Canvas.Left and Canvas.Top, and
            // all movement and hit code reads and writes Margin the same way. Left = width/2 − 15
            // centers the 30-pixel circle: with a client width of 784 it sits at 377. Top 200 puts
            // it below the bartender, which starts at Top 50.
            Ellipse ellipseMaou = new Ellipse()
            {
                Width = 30,
                Height = 30,
                Fill = imageBrushMaou,
                Name = NameMaou,
                Margin = new System.Windows.Thickness
                {
                    Left = sizeClientWinWidth / 2 - 15,
                    Top = 200
                }
            };


            ImageBrush imageBrushBartender = new ImageBrush();
            imageBrushBartender.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/Resource/dot_bartender.png", UriKind.RelativeOrAbsolute));
            // The bartender starts centered horizontally at Top 50, above the player. Its Name
            // lets every battle tick find and move it.
            Ellipse ellipseBar = new Ellipse()
            {
                Width = 30,
                Height = 30,
                Fill = imageBrushBartender,
                Name = NameBartender,
                Margin = new System.Windows.Thickness
                {
                    Left = sizeClientWinWidth / 2 - 15,
                    Top = 50
                }
            };


            StackPanel stackPanel = new StackPanel()
            {
                Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(190, 178, 175)),
                Width = 500,
                Height = 150,
            };

            // The level picks one line of dialogue. A level outside 0 to 4 gives null content,
            // which shows an empty label.
            Label labelBartender = new Label()
            {
                Content = level == 0 ? "バーテンダー「アホな勝負をしかけやがって……。" + Environment.NewLine + "元勇者の力を見せてやるとしよう」" : level == 1 ? "バーテンダー「今日も来やがって……。" + Environment.NewLine + "もう油断はないね」" : level == 2 ? "バーテンダー「またかよ！" + Environment.NewLine + "今度こそは……！」" : level == 3 ? "バーテンダー「何度も来やがって！" + Environment.NewLine + "今回で終わりだ！」" : level == 4 ? "バーテンダー「……ハア！まったく！" + Environment.NewLine + "お前の下半身はどうなっている！」" : null
                ,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Width = 300,
                Height = 50,
                Margin = new System.Windows.Thickness()
                {
                    Left = 15,
                    Top = 15,
                }
            };

            Button buttonStart = new Button()
            {
                Content = "戦う",
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                Width = 300,
                Height = 50,
                Margin = new System.Windows.Thickness()
                {
                    Left = 15,
                    Top = 0,
                }
            };
            // The click handler starts the battle itself: it removes this box and starts the four
            // battle timers.
            buttonStart.Click += StartBattle;


            // Named so StartBattle can find and remove it. Its Left of width/2 − 250 centers the
            // 500-pixel box: with a client width of 784 it starts at 142.
            Border borderRegion = new Border
            {
                Name = NameBorder,
                Width = 500,
                Height = 150,
                BorderBrush = Brushes.Black,
                BorderThickness = new System.Windows.Thickness
                {
                    Left = 3,
                    Top = 3,
                    Right = 3,
                    Bottom = 3
                },
                Child = stackPanel,
                Margin = new System.Windows.Thickness()
                {
                    Left = sizeClientWinWidth / 2 - stackPanel.Width / 2,
                    Top = 500,
                }
            };

            // The label and the button stack vertically inside the box.
            stackPanel.Children.Add(labelBartender);
            stackPanel.Children.Add(buttonStart);

            // At equal ZIndex, children added later draw above earlier ones. The box is added
            // last, so it overlays the sprites, and bullets added during battle draw above all of
            // these.
            canvasMain.Children.Add(textBlockBartenderHp);
            canvasMain.Children.Add(textBlockBartenderHpRi);
            canvasMain.Children.Add(textBlockMaouHp);
            canvasMain.Children.Add(textBlockMaouHpRi);
            canvasMain.Children.Add(ellipseMaou);
            canvasMain.Children.Add(ellipseBar);
            canvasMain.Children.Add(borderRegion);
        }

        /// <summary>
        /// Drives the wipe transition as a small state machine, one step per tick. Fade-out grows
        /// the cover, then the pending delegate runs once, then fade-in shrinks the cover. The
        /// cover rectangle is never removed, so every wipe after the first reuses the same child of
        /// the fade canvas.
        /// </summary>
        private void TimerActionFade()
        {
            // Once FadeOutFlag is set, the phase continues on each tick until the cover is full.
            // While it runs, the delegate and fade-in are never reached, because every path
            // through this block returns.
            if (this.FadeOut || this.FadeOutFlag)
            {
                this.FadeOutFlag = true;
                // The cover captures mouse input while the screen changes, so clicks cannot
                // reach the page underneath. Set on every fade, as the last fade-in released it.
                fade.IsHitTestVisible = true;
                // With exactly one child, that child is taken as the cover rectangle. Any other
                // child count adds a new zero-height black rectangle instead.
                if (fade.Children.Count == 1)
                {
                    var recFadeOut = fade.Children[fade.Children.Count - 1] as System.Windows.Shapes.Rectangle;
                    // Grows 50 pixels per tick. From 0 with a client height of 761, the heights
                    // run 50, 100, … 750, 800, so the cover overshoots to 800 after 16 ticks and
                    // the phase ends on that same tick.
                    if (recFadeOut.Height < sizeClientWinHeight)
                    {
                        recFadeOut.Height += 50;
                    }

                    if (recFadeOut.Height >= sizeClientWinHeight)
                    {
                        this.FadeOut = false;
                        this.FadeOutFlag = false;
                        return;
                    }
                }
                else
                {
                    // Created at height 0 so the wipe starts from nothing; growth begins on the
                    // next tick.
                    System.Windows.Shapes.Rectangle rectangle = new System.Windows.Shapes.Rectangle();
                    rectangle.Width = maxWidth;
                    rectangle.Height = 0;
                    rectangle.Name = "recFadeOut";
                    rectangle.Fill = System.Windows.Media.Brushes.Black;

                    fade.Children.Add(rectangle);
                    // ZIndex 100 on the fade canvas lifts it above canvasMain at 99, so the cover
                    // hides the game content.
                    Canvas.SetZIndex(fade, 100);
                }
                return;
            }

            // Runs only on a tick with no fade-out in progress, so the swap happens while the
            // screen is fully black. Clearing the delegate afterwards stops it from running again
            // on the next tick.
            if (this.delegateFade != null)
            {
                this.delegateFade();
                this.delegateFade = null;
            }

            // Fade-in also runs without a fade-out before it; the cover then shrinks from whatever
            // height it has.
            if (this.FadeIn || this.FadeInFlag)
            {
                this.FadeInFlag = true;
                if (fade.Children.Count == 1)
                {
                    var control = fade.Children[fade.Children.Count - 1] as System.Windows.Shapes.Rectangle;
                    // WPF rejects a negative Height with an exception, so a remainder below 50
                    // snaps to 0 instead of being decremented. From 800 the cover reaches exactly
                    // 0 after 16 ticks. From 761 it would go 711, … 11, then snap to 0.
                    if (control.Height > 0 && control.Height < 50)
                    {
                        control.Height = 0;
                    }
                    else if (control.Height > 0)
                    {
                        control.Height -= 50;
                    }

                    // At 0 the phase ends and the cover stops catching mouse input, so clicks
                    // reach the page again.
                    if (control.Height == 0)
                    {
                        fade.IsHitTestVisible = false;
                        this.FadeIn = false;
                        this.FadeInFlag = false;
                    }
                }
                return;
            }
        }
        /// <summary>
        /// Per-tick logic for level 0. It checks for the end of battle and random-walks the
        /// bartender by up to 10 pixels per axis. On counter values 20 to 40 of each 60-tick cycle,
        /// it fires six bullets per tick. If a step would leave the allowed area, the method
        /// returns early, and that tick neither moves, fires nor resets the counter.
        /// </summary>
        private void TimerBattle001()
        {
            // A missing HP text means the battle scene is not on canvasMain, for example after
            // SetMainWindow replaced it, so the tick does nothing.
            var bartenderHp = ((TextBlock)LogicalTreeHelper.FindLogicalNode(canvasMain, NameBartenderHp));
            var yourHp = ((TextBlock)LogicalTreeHelper.FindLogicalNode(canvasMain, NameYourHp));
            if (bartenderHp == null || yourHp == null)
            {
                return;
            }
            // The end check runs before movement. Stopping the timers there only prevents later
            // ticks, so the rest of this tick still moves the bartender and may spawn bullets.
            this.BattleCommonProcess(bartenderHp, yourHp, 0);


            // TimerCount counts ticks within a 60-tick cycle, about one second at the nominal
            // rate. It is shared by all five level handlers.
            this.TimerCount += 1;
            if (TimerCount % 1 == 0)
            {
                var bartender = ((Ellipse)LogicalTreeHelper.FindLogicalNode(canvasMain, NameBartender));

                #region 移動
                var a = 0;
                var b = 0;
                var random = new Random(DateTime.Now.Second);

                //int X軸
                a = random.Next(-10, 10);

                //int Y軸
                b = random.Next(-10, 10);

                // Random.Next excludes its upper bound, so each axis steps by −10 to 9 pixels. The
                // bounds test uses the sprite's top-left corner and keeps Left between 10 and
                // width − 10, and Top between 10 and height − 10. With width 784, a Left of 770
                // plus 9 gives 779, which is above 774, so the tick returns.
                var moveLeft = (int)bartender.Margin.Left + a;
                var moveTop = (int)bartender.Margin.Top + b;

                if (moveLeft < 10 || moveLeft > sizeClientWinWidth - 10)
                {
                    return;
                }
                if (moveTop < 10 || moveTop > sizeClientWinHeight - 10)
                {
                    return;
                }

                // The new Thickness adds a and b to the unrounded margin; the int casts above are
                // used only for the bounds test.
                bartender.Margin = new System.Windows.Thickness()
                {
                    Left = bartender.Margin.Left + a,
                    Top = bartender.Margin.Top + b,
                };
                #endregion

                // Counter values 20 through 40 are 21 ticks per cycle, so this level fires up to
                // 126 bullets each cycle, six per tick.
                if (TimerCount >= 20 && TimerCount <= 40)
                {
                    // Playerに投げる
                    var classBullet = new ClassBullet();
                    // Thickness is a struct, so the bullet gets a copy of the bartender's margin.
                    // It starts at the bartender's top-left corner and does not follow later
                    // moves.
                    classBullet.Ellipse = new Ellipse()
                    {
                        Width = 30,
                        Height = 30,
                        Fill = Brushes.Aqua,
                        Margin = bartender.Margin
                    };
                    // BartenderShot true makes CheckAttack test this bullet against the player and
                    // take HP from NameYourHp.
                    classBullet.BartenderShot = true;
                    classBullet.Speed = 30;
                    // The six targets sit one pixel from the spawn point at offsets (+1,+1),
                    // (+1,0), (+1,−1), (−1,+1), (−1,0) and (−1,−1). Only the direction of each
                    // target from the bartender differs.
                    classBullet.Target = new System.Windows.Point(bartender.Margin.Left + 1, bartender.Margin.Top + 1);
                    // SetVec false marks the bullet for the Set pass that runs after all six are
                    // created.
                    classBullet.SetVec = false;

                    // The bullet must be in both places: the list is what the common timer moves
                    // and tests, and the canvas is what displays its shape.
                    ListClassBullet.Add(classBullet);

                    canvasMain.Children.Add(classBullet.Ellipse);

                    {
                        // Playerに投げる
                        var classBullet1 = new ClassBullet();
                        classBullet1.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet1.BartenderShot = true;
                        classBullet1.Speed = 30;
                        classBullet1.Target = new System.Windows.Point(bartender.Margin.Left + 1, bartender.Margin.Top + 0);
                        classBullet1.SetVec = false;

                        ListClassBullet.Add(classBullet1);

                        canvasMain.Children.Add(classBullet1.Ellipse);
                    }


                    {
                        // Playerに投げる
                        var classBullet2 = new ClassBullet();
                        classBullet2.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet2.BartenderShot = true;
                        classBullet2.Speed = 30;
                        classBullet2.Target = new System.Windows.Point(bartender.Margin.Left + 1, bartender.Margin.Top - 1);
                        classBullet2.SetVec = false;

                        ListClassBullet.Add(classBullet2);

                        canvasMain.Children.Add(classBullet2.Ellipse);
                    }

                    {
                        // Playerに投げる
                        var classBullet3 = new ClassBullet();
                        classBullet3.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet3.BartenderShot = true;
                        classBullet3.Speed = 30;
                        classBullet3.Target = new System.Windows.Point(bartender.Margin.Left - 1, bartender.Margin.Top + 1);
                        classBullet3.SetVec = false;

                        ListClassBullet.Add(classBullet3);

                        canvasMain.Children.Add(classBullet3.Ellipse);
                    }

                    {
                        // Playerに投げる
                        var classBullet4 = new ClassBullet();
                        classBullet4.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet4.BartenderShot = true;
                        classBullet4.Speed = 30;
                        classBullet4.Target = new System.Windows.Point(bartender.Margin.Left - 1, bartender.Margin.Top + 0);
                        classBullet4.SetVec = false;

                        ListClassBullet.Add(classBullet4);

                        canvasMain.Children.Add(classBullet4.Ellipse);
                    }

                    {
                        // Playerに投げる
                        var classBullet5 = new ClassBullet();
                        classBullet5.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet5.BartenderShot = true;
                        classBullet5.Speed = 30;
                        classBullet5.Target = new System.Windows.Point(bartender.Margin.Left - 1, bartender.Margin.Top - 1);
                        classBullet5.SetVec = false;

                        ListClassBullet.Add(classBullet5);

                        canvasMain.Children.Add(classBullet5.Ellipse);
                    }
                    // Set is called only on bullets still marked unset, so bullets already in
                    // flight are left alone.
                    foreach (var item in ListClassBullet)
                    {
                        if (!item.SetVec)
                        {
                            item.Set();
                        }
                    }
                }
            }

            if (TimerCount >= 60)
            {
                TimerCount = 0;
            }
        }

        /// <summary>
        /// タイマーバトル共通ロジック
        /// </summary>
        private void BattleCommonProcess(TextBlock bartenderHp, TextBlock yourHp, int number)
        {
            // Shared end-of-battle check, called at the start of every level tick with number
            // giving the level, 0 to 4. It parses both HP texts, so a non-numeric text throws
            // FormatException. When either value is 0 or below, it requests a fade to the menu,
            // records the result in isWin and stops the four battle timers. On a win it also saves
            // the matching cleared flag.
            var bartenderHpValue = Convert.ToInt32(bartenderHp.Text);
            var yourHpValue = Convert.ToInt32(yourHp.Text);

            if (bartenderHpValue <= 0)
            {
                // Requesting FadeOut and FadeIn together, with SetMainWindow as the delegate,
                // makes TimerActionFade cover the battle, swap to the menu while the screen is
                // black, and then uncover it.
                this.FadeOut = true;
                this.delegateFade = SetMainWindow;
                // Status Menu makes the key handlers and MethodTimerMove ignore input from here
                // on.
                Status = Status.Menu;
                this.isWin = true;

                // ここで勝ったら勝利ステージを解放
                var configPath = PathConfigFile;

                // The flag is saved only when the config file exists and config was loaded;
                // otherwise the win is recorded only in isWin.
                if (System.IO.File.Exists(configPath) && config != null)
                {
                    // number 0 to 4 maps to ClearDay1 to ClearDay5. Any other number changes no
                    // flag, but the file is still rewritten.
                    switch (number)
                    {
                        case 0:
                            this.config.ClearDay1 = true;
                            break;
                        case 1:
                            this.config.ClearDay2 = true;
                            break;
                        case 2:
                            this.config.ClearDay3 = true;
                            break;
                        case 3:
                            this.config.ClearDay4 = true;
                            break;
                        case 4:
                            this.config.ClearDay5 = true;
                            break;
                    }

                    // FileMode.Create truncates the file, so the serialized config replaces its
                    // whole content rather than being appended.
                    var configXmlSerializer = new System.Xml.Serialization.XmlSerializer(this.config.GetType());

                    using (var fs = new System.IO.FileStream(configPath, System.IO.FileMode.Create))
                    {
                        configXmlSerializer.Serialize(fs, config);
                    }
                }

                // Stopping all four battle timers ends movement, bullet updates and hit sounds, so
                // this check is not repeated on later ticks and no timer runs into the next battle.
                TimerBattle.Stop();
                TimerBattleCommon.Stop();
                TimerSE.Stop();
                TimerMove.Stop();
                this.FadeIn = true;
            }

            // Checked even after a win on the same tick. If both HP values reach 0 together, this
            // later branch leaves isWin false.
            if (yourHpValue <= 0)
            {
                // Defeat takes the same path as victory without saving: fade to the menu, set
                // Status to Menu and stop the timers.
                this.FadeOut = true;
                this.delegateFade = SetMainWindow;
                Status = Status.Menu;
                this.isWin = false;
                TimerBattle.Stop();
                TimerBattleCommon.Stop();
                TimerSE.Stop();
                TimerMove.Stop();
                this.FadeIn = true;
            }
        }

        /// <summary>
        /// Level 1 variant. The bartender steps −30 to 29 pixels per axis and fires a six-bullet
        /// volley on every fifth counter value: 5, 10, … 60. When no tick returns early, that is 12
        /// volleys and 72 bullets per 60-tick cycle. Every other step works as in TimerBattle001.
        /// </summary>
        private void TimerBattle002()
        {
            var bartenderHp = ((TextBlock)LogicalTreeHelper.FindLogicalNode(canvasMain, NameBartenderHp));
            var yourHp = ((TextBlock)LogicalTreeHelper.FindLogicalNode(canvasMain, NameYourHp));
            if (bartenderHp == null || yourHp == null)
            {
                return;
            }
            this.BattleCommonProcess(bartenderHp, yourHp, 1);

            this.TimerCount += 1;
            if (TimerCount % 1 == 0)
            {
                var bartender = ((Ellipse)LogicalTreeHelper.FindLogicalNode(canvasMain, NameBartender));

                #region 移動
                var a = 0;
                var b = 0;
                var random = new Random(DateTime.Now.Second);

                //int X軸
                a = random.Next(-30, 30);

                //int Y軸
                b = random.Next(-30, 30);

                var moveLeft = (int)bartender.Margin.Left + a;
                var moveTop = (int)bartender.Margin.Top + b;

                if (moveLeft < 10 || moveLeft > sizeClientWinWidth - 10)
                {
                    return;
                }
                if (moveTop < 10 || moveTop > sizeClientWinHeight - 10)
                {
                    return;
                }

                bartender.Margin = new System.Windows.Thickness()
                {
                    Left = bartender.Margin.Left + a,
                    Top = bartender.Margin.Top + b,
                };
                #endregion

                // At count 60 the volley fires first and the reset below then sets the counter to
                // 0, so the volley at 60 and the next cycle's volley at 5 are five ticks apart.
                if (TimerCount % 5 == 0)
                {
                    // Playerに投げる
                    {
                        var classBullet = new ClassBullet();

                        classBullet.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet.BartenderShot = true;
                        classBullet.Speed = 30;
                        // This volley's targets use offsets (+1,+1), (0,−1), (+1,−1), (−1,+1),
                        // (0,+1) and (−1,−1), a different set of six directions from level 0.
                        classBullet.Target = new System.Windows.Point(bartender.Margin.Left + 1, bartender.Margin.Top + 1);
                        classBullet.SetVec = false;

                        ListClassBullet.Add(classBullet);

                        canvasMain.Children.Add(classBullet.Ellipse);
                    }

                    {
                        // Playerに投げる
                        var classBullet1 = new ClassBullet();

                        classBullet1.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet1.BartenderShot = true;
                        classBullet1.Speed = 30;
                        classBullet1.Target = new System.Windows.Point(bartender.Margin.Left + 0, bartender.Margin.Top - 1);
                        classBullet1.SetVec = false;

                        ListClassBullet.Add(classBullet1);

                        canvasMain.Children.Add(classBullet1.Ellipse);
                    }

                    {
                        // Playerに投げる
                        var classBullet2 = new ClassBullet();

                        classBullet2.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet2.BartenderShot = true;
                        classBullet2.Speed = 30;
                        classBullet2.Target = new System.Windows.Point(bartender.Margin.Left + 1, bartender.Margin.Top - 1);
                        classBullet2.SetVec = false;

                        ListClassBullet.Add(classBullet2);

                        canvasMain.Children.Add(classBullet2.Ellipse);
                    }

                    {
                        // Playerに投げる
                        var classBullet3 = new ClassBullet();

                        classBullet3.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet3.BartenderShot = true;
                        classBullet3.Speed = 30;
                        classBullet3.Target = new System.Windows.Point(bartender.Margin.Left - 1, bartender.Margin.Top + 1);
                        classBullet3.SetVec = false;

                        ListClassBullet.Add(classBullet3);

                        canvasMain.Children.Add(classBullet3.Ellipse);
                    }

                    {
                        // Playerに投げる
                        var classBullet4 = new ClassBullet();

                        classBullet4.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet4.BartenderShot = true;
                        classBullet4.Speed = 30;
                        classBullet4.Target = new System.Windows.Point(bartender.Margin.Left - 0, bartender.Margin.Top + 1);
                        classBullet4.SetVec = false;

                        ListClassBullet.Add(classBullet4);

                        canvasMain.Children.Add(classBullet4.Ellipse);
                    }

                    {
                        // Playerに投げる
                        var classBullet5 = new ClassBullet();

                        classBullet5.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet5.BartenderShot = true;
                        classBullet5.Speed = 30;
                        classBullet5.Target = new System.Windows.Point(bartender.Margin.Left - 1, bartender.Margin.Top - 1);
                        classBullet5.SetVec = false;

                        ListClassBullet.Add(classBullet5);

                        canvasMain.Children.Add(classBullet5.Ellipse);
                    }

                    foreach (var item in ListClassBullet)
                    {
                        if (!item.SetVec)
                        {
                            item.Set();
                        }
                    }
                }
            }

            if (TimerCount >= 60)
            {
                TimerCount = 0;
            }
        }

        /// <summary>
        /// Level 2 variant. The bartender steps −5 to 4 pixels per axis, and on counter values 15,
        /// 30, 45 and 60 it throws 12 rectangular bullets, 48 per cycle. Each rectangle is 60 by 20
        /// and has Speed 8 rather than the 30 of round bullets. Each aims at its own random point
        /// up to 30 pixels from the bartender.
        /// </summary>
        private void TimerBattle003()
        {
            var bartenderHp = ((TextBlock)LogicalTreeHelper.FindLogicalNode(canvasMain, NameBartenderHp));
            var yourHp = ((TextBlock)LogicalTreeHelper.FindLogicalNode(canvasMain, NameYourHp));
            if (bartenderHp == null || yourHp == null)
            {
                return;
            }
            BattleCommonProcess(bartenderHp, yourHp, 2);

            this.TimerCount += 1;
            if (TimerCount % 1 == 0)
            {
                var bartender = ((Ellipse)LogicalTreeHelper.FindLogicalNode(canvasMain, NameBartender));

                #region 移動
                var a = 0;
                var b = 0;
                var random = new Random(DateTime.Now.Second);
                //int X軸
                a = random.Next(-5, 5);
                //int Y軸
                b = random.Next(-5, 5);

                var moveLeft = (int)bartender.Margin.Left + a;
                var moveTop = (int)bartender.Margin.Top + b;

                if (moveLeft < 10 || moveLeft > sizeClientWinWidth - 10)
                {
                    return;
                }
                if (moveTop < 10 || moveTop > sizeClientWinHeight - 10)
                {
                    return;
                }

                bartender.Margin = new System.Windows.Thickness()
                {
                    Left = bartender.Margin.Left + a,
                    Top = bartender.Margin.Top + b,
                };
                #endregion

                if (TimerCount % 15 == 0)
                {
                    // Playerに投げる
                    for (int i = 0; i < 12; i++)
                    {
                        // Both offsets fall between −30 and 29 inclusive and come from the same
                        // generator as the step.
                        var num1 = random.Next(-30, 30);
                        var num2 = random.Next(-30, 30);

                        var classBullet5 = new ClassBullet();

                        classBullet5.Rectangle = new Rectangle()
                        {
                            Width = 60,
                            Height = 20,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        // BulletKind.Rec sends the bullet through MoveRectangle and CheckAttackRec
                        // in the common timer, which is why Rectangle is set here instead of
                        // Ellipse.
                        classBullet5.BulletKind = BulletKind.Rec;
                        classBullet5.BartenderShot = true;
                        classBullet5.Speed = 8;
                        classBullet5.Target = new System.Windows.Point(bartender.Margin.Left + num1, bartender.Margin.Top + num2);
                        classBullet5.SetVec = false;
                        ListClassBullet.Add(classBullet5);

                        canvasMain.Children.Add(classBullet5.Rectangle);
                    }

                    foreach (var item in ListClassBullet)
                    {
                        if (!item.SetVec)
                        {
                            item.Set();
                        }
                    }
                }
            }

            if (TimerCount >= 60)
            {
                TimerCount = 0;
            }
        }

        /// <summary>
        /// Level 3 variant. The bartender steps −30 to 29 pixels per axis. On counter values 15,
        /// 30, 45 and 60 it fires six round bullets aimed at the player's center, then rotates each
        /// new bullet's direction so the six spread out.
        /// </summary>
        private void TimerBattle004()
        {
            var bartenderHp = ((TextBlock)LogicalTreeHelper.FindLogicalNode(canvasMain, NameBartenderHp));
            var yourHp = ((TextBlock)LogicalTreeHelper.FindLogicalNode(canvasMain, NameYourHp));
            if (bartenderHp == null || yourHp == null)
            {
                return;
            }
            BattleCommonProcess(bartenderHp, yourHp, 3);


            this.TimerCount += 1;
            if (TimerCount % 1 == 0)
            {
                var bartender = ((Ellipse)LogicalTreeHelper.FindLogicalNode(canvasMain, NameBartender));
                // The player's sprite is looked up here to aim the volley.
                var maou = ((Ellipse)LogicalTreeHelper.FindLogicalNode(canvasMain, NameMaou));

                #region 移動
                var a = 0;
                var b = 0;

                var random = new Random(DateTime.Now.Second);

                //int X軸
                a = random.Next(-30, 30);

                //int Y軸
                b = random.Next(-30, 30);

                var moveLeft = (int)bartender.Margin.Left + a;
                var moveTop = (int)bartender.Margin.Top + b;

                if (moveLeft < 10 || moveLeft > sizeClientWinWidth - 10)
                {
                    return;
                }
                if (moveTop < 10 || moveTop > sizeClientWinHeight - 10)
                {
                    return;
                }

                bartender.Margin = new System.Windows.Thickness()
                {
                    Left = bartender.Margin.Left + a,
                    Top = bartender.Margin.Top + b,
                };
                #endregion

                if (TimerCount % 15 == 0)
                {
                    // Playerに投げる
                    for (int i = 0; i < 6; i++)
                    {
                        var classBullet5 = new ClassBullet();
                        classBullet5.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet5.BartenderShot = true;
                        classBullet5.Speed = 30;
                        // Aims at the player's center: margin plus half the width on both axes,
                        // which is the center because the sprite is a 30 by 30 circle. With the
                        // player at (377, 200), the target is (392, 215).
                        classBullet5.Target = new System.Windows.Point(maou.Margin.Left + maou.Width / 2, maou.Margin.Top + maou.Width / 2);
                        classBullet5.SetVec = false;
                        ListClassBullet.Add(classBullet5);

                        canvasMain.Children.Add(classBullet5.Ellipse);
                    }

                    // The fan angle comes from index, which counts only the bullets set in this
                    // pass.
                    var index = -1;
                    foreach (var item in ListClassBullet.Where(x => x.BartenderShot))
                    {
                        if (!item.SetVec)
                        {
                            item.Set();
                            // Math.Cos and Math.Sin take radians. With index starting at −1, the
                            // six bullets get angles of −5, 0, 5, 10, 15 and 20 radians, so the
                            // second bullet keeps its aimed direction exactly.
                            var angle = index * 5;
                            // A standard 2D rotation of Vec by angle; it keeps the vector's length
                            // and changes only its direction.
                            item.Vec = new System.Windows.Point()
                            {
                                X = item.Vec.X * Math.Cos(angle) - item.Vec.Y * Math.Sin(angle),
                                Y = item.Vec.X * Math.Sin(angle) + item.Vec.Y * Math.Cos(angle),
                            };
                            index++;
                        }
                    }
                }
            }

            if (TimerCount >= 60)
            {
                TimerCount = 0;
            }
        }

        /// <summary>
        /// Level 4 variant. The bartender steps −5 to 4 pixels per axis. On counter values 20 to
        /// 40, each tick fires 12 random rectangles as in level 2 plus six round bullets in the
        /// level 0 directions. That is 18 bullets per tick and up to 378 per cycle.
        /// </summary>
        private void TimerBattle005()
        {
            var bartenderHp = ((TextBlock)LogicalTreeHelper.FindLogicalNode(canvasMain, NameBartenderHp));
            var yourHp = ((TextBlock)LogicalTreeHelper.FindLogicalNode(canvasMain, NameYourHp));
            if (bartenderHp == null || yourHp == null)
            {
                return;
            }
            BattleCommonProcess(bartenderHp, yourHp, 4);

            this.TimerCount += 1;
            if (TimerCount % 1 == 0)
            {
                var bartender = ((Ellipse)LogicalTreeHelper.FindLogicalNode(canvasMain, NameBartender));

                #region 移動
                var a = 0;
                var b = 0;
                var random = new Random(DateTime.Now.Second);

                //int X軸
                a = random.Next(-5, 5);

                //int Y軸
                b = random.Next(-5, 5);

                var moveLeft = (int)bartender.Margin.Left + a;
                var moveTop = (int)bartender.Margin.Top + b;

                if (moveLeft < 10 || moveLeft > sizeClientWinWidth - 10)
                {
                    return;
                }
                if (moveTop < 10 || moveTop > sizeClientWinHeight - 10)
                {
                    return;
                }

                bartender.Margin = new System.Windows.Thickness()
                {
                    Left = bartender.Margin.Left + a,
                    Top = bartender.Margin.Top + b,
                };
                #endregion

                if (TimerCount >= 20 && TimerCount <= 40)
                {
                    // Playerに投げる
                    for (int i = 0; i < 12; i++)
                    {
                        var num1 = random.Next(-30, 30);
                        var num2 = random.Next(-30, 30);

                        var classBullet5 = new ClassBullet();

                        classBullet5.Rectangle = new Rectangle()
                        {
                            Width = 60,
                            Height = 20,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet5.BulletKind = BulletKind.Rec;
                        classBullet5.BartenderShot = true;
                        classBullet5.Speed = 8;
                        classBullet5.Target = new System.Windows.Point(bartender.Margin.Left + num1, bartender.Margin.Top + num2);
                        classBullet5.SetVec = false;
                        ListClassBullet.Add(classBullet5);

                        canvasMain.Children.Add(classBullet5.Rectangle);
                    }

                    {
                        // Playerに投げる
                        var classBullet1 = new ClassBullet();
                        classBullet1.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet1.BartenderShot = true;
                        classBullet1.Speed = 30;
                        classBullet1.Target = new System.Windows.Point(bartender.Margin.Left + 1, bartender.Margin.Top + 1);
                        classBullet1.SetVec = false;

                        ListClassBullet.Add(classBullet1);

                        canvasMain.Children.Add(classBullet1.Ellipse);
                    }


                    {
                        // Playerに投げる
                        var classBullet2 = new ClassBullet();
                        classBullet2.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet2.BartenderShot = true;
                        classBullet2.Speed = 30;
                        classBullet2.Target = new System.Windows.Point(bartender.Margin.Left + 1, bartender.Margin.Top + 0);
                        classBullet2.SetVec = false;

                        ListClassBullet.Add(classBullet2);

                        canvasMain.Children.Add(classBullet2.Ellipse);
                    }

                    {
                        // Playerに投げる
                        var classBullet3 = new ClassBullet();
                        classBullet3.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet3.BartenderShot = true;
                        classBullet3.Speed = 30;
                        classBullet3.Target = new System.Windows.Point(bartender.Margin.Left + 1, bartender.Margin.Top - 1);
                        classBullet3.SetVec = false;

                        ListClassBullet.Add(classBullet3);

                        canvasMain.Children.Add(classBullet3.Ellipse);
                    }

                    {
                        // Playerに投げる
                        var classBullet4 = new ClassBullet();
                        classBullet4.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet4.BartenderShot = true;
                        classBullet4.Speed = 30;
                        classBullet4.Target = new System.Windows.Point(bartender.Margin.Left - 1, bartender.Margin.Top + 1);
                        classBullet4.SetVec = false;

                        ListClassBullet.Add(classBullet4);

                        canvasMain.Children.Add(classBullet4.Ellipse);
                    }

                    {
                        // Playerに投げる
                        var classBullet5 = new ClassBullet();
                        classBullet5.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet5.BartenderShot = true;
                        classBullet5.Speed = 30;
                        classBullet5.Target = new System.Windows.Point(bartender.Margin.Left - 1, bartender.Margin.Top + 0);
                        classBullet5.SetVec = false;

                        ListClassBullet.Add(classBullet5);

                        canvasMain.Children.Add(classBullet5.Ellipse);
                    }

                    {
                        // Playerに投げる
                        var classBullet5 = new ClassBullet();
                        classBullet5.Ellipse = new Ellipse()
                        {
                            Width = 30,
                            Height = 30,
                            Fill = Brushes.Aqua,
                            Margin = bartender.Margin
                        };
                        classBullet5.BartenderShot = true;
                        classBullet5.Speed = 30;
                        classBullet5.Target = new System.Windows.Point(bartender.Margin.Left - 1, bartender.Margin.Top - 1);
                        classBullet5.SetVec = false;

                        ListClassBullet.Add(classBullet5);

                        canvasMain.Children.Add(classBullet5.Ellipse);
                    }

                    // A single Set pass after both groups handles the rectangles and the circles
                    // alike.
                    foreach (var item in ListClassBullet)
                    {
                        if (!item.SetVec)
                        {
                            item.Set();
                        }
                    }
                }
            }

            if (TimerCount >= 60)
            {
                TimerCount = 0;
            }
        }

        //* イベント
        private void StartBattle(object sender, RoutedEventArgs e)
        {
            // まずは、バーテンダーの攻撃
            Border border = (Border)LogicalTreeHelper.FindLogicalNode(canvasMain, NameBorder);
            // Removing the dialogue box also removes the start button, so the battle cannot be
            // started twice from this screen.
            if (border != null)
            {
                canvasMain.Children.Remove(border);
            }

            //タイマー
            TimerBattle = new System.Windows.Threading.DispatcherTimer();
            // Level handlers tick at a nominal 60 per second, the same rate as the fade timer.
            TimerBattle.Interval = TimeSpan.FromSeconds(1.0 / 60.0);

            // A level outside 0 to 4 attaches no handler. TimerBattle then ticks with no effect,
            // and BattleCommonProcess is never called for that battle.
            if (level == 0)
            {
                TimerBattle.Tick += (x, s) => { TimerBattle001(); };
            }
            else if (level == 1)
            {
                TimerBattle.Tick += (x, s) => { TimerBattle002(); };
            }
            else if (level == 2)
            {
                TimerBattle.Tick += (x, s) => { TimerBattle003(); };
            }
            else if (level == 3)
            {
                TimerBattle.Tick += (x, s) => { TimerBattle004(); };
            }
            else if (level == 4)
            {
                TimerBattle.Tick += (x, s) => { TimerBattle005(); };
            }
            // Each StartBattle adds another Closing handler. The lambda reads the field when the
            // window closes, so every one of these handlers stops the latest timer.
            this.Closing += (x, s) => { TimerBattle.Stop(); };
            TimerBattle.Start();


            //タイマー
            TimerBattleCommon = new System.Windows.Threading.DispatcherTimer();
            TimerBattleCommon.Interval = TimeSpan.FromSeconds(1.0 / 60.0);

            // Moves every bullet and checks hits independently of the level handler, so bullets
            // keep flying even on ticks where that handler returns early.
            TimerBattleCommon.Tick += (x, s) => { this.MethodTimerBattleCommon(); };
            this.Closing += (x, s) => { TimerBattleCommon.Stop(); };
            TimerBattleCommon.Start();

            //タイマー
            TimerSE = new System.Windows.Threading.DispatcherTimer();
            // A tenth of a second between polls limits hit sounds to ten per second.
            TimerSE.Interval = TimeSpan.FromSeconds(0.1);

            TimerSE.Tick += (x, s) => { this.MethodTimerSE(); };
            this.Closing += (x, s) => { TimerSE.Stop(); };
            TimerSE.Start();

            //タイマー
            TimerMove = new System.Windows.Threading.DispatcherTimer();
            // Player movement gets its own timer at the same nominal 60 Hz.
            TimerMove.Interval = TimeSpan.FromSeconds(1.0 / 60.0);

            TimerMove.Tick += (x, s) => { this.MethodTimerMove(); };
            this.Closing += (x, s) => { TimerMove.Stop(); };
            TimerMove.Start();

            // Set after the timers start. No tick can run first, because DispatcherTimer ticks are
            // dispatched on this same UI thread only after this handler returns.
            Status = Status.Battle;
        }

        //タイマー
        public System.Windows.Threading.DispatcherTimer TimerMove = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Moves the player 10 pixels per axis per tick while keys are held, about 600 pixels per
        /// second at the nominal rate. Diagonal pairs are tested first, in the order A+W, W+D, D+S,
        /// S+A, then the single keys A, W, S, D, and the first match wins. So A and D held together
        /// move left, W and S together move up, and A+W+D moves up-left.
        /// </summary>
        private void MethodTimerMove()
        {
            switch (Status)
            {
                case Status.Battle:

                    if (_flagKeyDownA && _flagKeyDownW)
                    {
                        // Each branch looks up the sprite again and returns if it is missing, so a
                        // tick after SetMainWindow has cleared the canvas does nothing.
                        var maou = ((Ellipse)LogicalTreeHelper.FindLogicalNode(canvasMain, NameMaou));
                        if (maou == null)
                        {
                            return;
                        }
                        maou.Margin = new System.Windows.Thickness()
                        {
                            Left = maou.Margin.Left - 10,
                            Top = maou.Margin.Top - 10,
                        };
                    }
                    else if (_flagKeyDownW && _flagKeyDownD)
                    {
                        var maou = ((Ellipse)LogicalTreeHelper.FindLogicalNode(canvasMain, NameMaou));
                        if (maou == null)
                        {
                            return;
                        }
                        maou.Margin = new System.Windows.Thickness()
                        {
                            Left = maou.Margin.Left + 10,
                            Top = maou.Margin.Top - 10,
                        };
                    }
                    else if (_flagKeyDownD && _flagKeyDownS)
                    {
                        var maou = ((Ellipse)LogicalTreeHelper.FindLogicalNode(canvasMain, NameMaou));
                        if (maou == null)
                        {
                            return;
                        }
                        maou.Margin = new System.Windows.Thickness()
                        {
                            Left = maou.Margin.Left + 10,
                            Top = maou.Margin.Top + 10,
                        };
                    }
                    else if (_flagKeyDownS && _flagKeyDownA)
                    {
                        var maou = ((Ellipse)LogicalTreeHelper.FindLogicalNode(canvasMain, NameMaou));
                        if (maou == null)
                        {
                            return;
                        }
                        maou.Margin = new System.Windows.Thickness()
                        {
                            Left = maou.Margin.Left - 10,
                            Top = maou.Margin.Top + 10,
                        };
                    }
                    else if (_flagKeyDownA)
                    {
                        var maou = ((Ellipse)LogicalTreeHelper.FindLogicalNode(canvasMain, NameMaou));
                        if (maou == null)
                        {
                            return;
                        }
                        maou.Margin = new System.Windows.Thickness()
                        {
                            Left = maou.Margin.Left - 10,
                            Top = maou.Margin.Top,
                        };
                    }
                    else if (_flagKeyDownW)
                    {
                        var maou = ((Ellipse)LogicalTreeHelper.FindLogicalNode(canvasMain, NameMaou));
                        if (maou == null)
                        {
                            return;
                        }
                        maou.Margin = new System.Windows.Thickness()
                        {
                            Left = maou.Margin.Left,
                            Top = maou.Margin.Top - 10,
                        };
                    }
                    else if (_flagKeyDownS)
                    {
                        var maou = ((Ellipse)LogicalTreeHelper.FindLogicalNode(canvasMain, NameMaou));
                        if (maou == null)
                        {
                            return;
                        }
                        maou.Margin = new System.Windows.Thickness()
                        {
                            Left = maou.Margin.Left,
                            Top = maou.Margin.Top + 10,
                        };
                    }
                    else if (_flagKeyDownD)
                    {
                        var maou = ((Ellipse)LogicalTreeHelper.FindLogicalNode(canvasMain, NameMaou));
                        if (maou == null)
                        {
                            return;
                        }
                        maou.Margin = new System.Windows.Thickness()
                        {
                            Left = maou.Margin.Left + 10,
                            Top = maou.Margin.Top,
                        };
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears the flag before playing, so each request plays once. If PlaySE throws, the flag
        /// is already cleared and the sound is not retried.
        /// </summary>
        private void MethodTimerSE()
        {
            if (this.flagPlaySE)
            {
                this.flagPlaySE = false;
                PlaySE(this.se);
            }
        }

        /// <summary>
        /// Runs every 1/60 s during battle. It moves each bullet according to its kind and tests it
        /// against its target. It then marks off-screen bullets, removes their shapes from
        /// canvasMain, and finally drops them from the list. A hit does not mark a bullet for
        /// deletion, so a bullet still overlapping its target takes 1 HP on each tick of overlap.
        /// </summary>
        private void MethodTimerBattleCommon()
        {
            foreach (var item in this.ListClassBullet)
            {
                // A bullet whose kind is neither Normal nor Rec is neither moved nor hit-tested,
                // and no removal pass below checks it.
                switch (item.BulletKind)
                {
                    case BulletKind.Normal:
                        item.MoveEllipse();
                        // Movement happens before the hit test, so hits are judged at the bullet's
                        // new position.
                        this.CheckAttack(item);
                        break;
                    case BulletKind.Rec:
                        item.MoveRectangle();
                        this.CheckAttackRec(item);
                        break;
                    default:
                        break;
                }
            }

            foreach (var item in this.ListClassBullet.Where(x => x.BulletKind == BulletKind.Normal))
            {
                // Round bullets are removed when their top-left corner leaves 0 to width + 10
                // horizontally or 0 to height + 10 vertically. A bullet moving up or left vanishes
                // as soon as its corner crosses 0, while one moving down or right gets 10 extra
                // pixels.
                if (item.Ellipse.Margin.Left > sizeClientWinWidth + 10
                    || item.Ellipse.Margin.Left < 0
                    || item.Ellipse.Margin.Top > sizeClientWinHeight + 10
                    || item.Ellipse.Margin.Top < 0)
                {
                    item.FlagDelete = true;
                    canvasMain.Children.Remove(item.Ellipse);
                }
            }

            foreach (var item in this.ListClassBullet.Where(x => x.BulletKind == BulletKind.Rec))
            {
                // Rectangles are tested at Left + Width/2 and Top + Width/2. With width 60 both
                // offsets are 30, so a rectangle whose Top is −25 gives 5 and stays until its Top
                // drops below −30.
                if (item.Rectangle.Margin.Left + item.Rectangle.Width / 2 > sizeClientWinWidth + 10
                    || item.Rectangle.Margin.Left + item.Rectangle.Width / 2 < 0
                    || item.Rectangle.Margin.Top + item.Rectangle.Width / 2 > sizeClientWinHeight + 10
                    || item.Rectangle.Margin.Top + item.Rectangle.Width / 2 < 0)
                {
                    item.FlagDelete = true;
                    canvasMain.Children.Remove(item.Rectangle);
                }
            }

            // Removal waits until after both loops, because changing a List<T> during foreach
            // throws InvalidOperationException.
            this.ListClassBullet.RemoveAll(x => x.FlagDelete);
        }

        /// <summary>
        /// Round-bullet hit test: the distance between the bullet's and the target's top-left
        /// corners is compared with the sum of their radii. Two 30-pixel circles hit within 30
        /// pixels, and the player's 80-pixel shot hits the bartender within 55. Each hit takes 1 HP
        /// and queues the Battle001 sound.
        /// </summary>
        private void CheckAttack(ClassBullet classBullet)
        {
            string nameTarget;
            string nameTargetHp;
            // BartenderShot picks the side: bartender bullets hit the player and lower NameYourHp,
            // while player bullets hit the bartender and lower NameBartenderHp.
            if (classBullet.BartenderShot)
            {
                nameTarget = NameMaou;
                nameTargetHp = NameYourHp;
            }
            else
            {
                nameTarget = NameBartender;
                nameTargetHp = NameBartenderHp;
            }
            var ellipse = (Ellipse)LogicalTreeHelper.FindLogicalNode(this.canvasMain, nameTarget);

            var a = classBullet.Ellipse.Margin.Left - ellipse.Margin.Left;
            var b = classBullet.Ellipse.Margin.Top - ellipse.Margin.Top;

            var c = Math.Sqrt(a * a + b * b);
            if (c <= classBullet.Ellipse.Width / 2 + ellipse.Width / 2)
            {
                var targetHp = ((TextBlock)LogicalTreeHelper.FindLogicalNode(canvasMain, nameTargetHp));

                int targetHpValue = Convert.ToInt32(targetHp.Text);

                // HP is written back as text and may go below 0. BattleCommonProcess treats any
                // value of 0 or less as the end of battle on the next level tick.
                targetHp.Text = (targetHpValue - 1).ToString();
                flagPlaySE = true;
                se = SE.Battle001;
            }
        }


        /// <summary>
        /// Rectangle hit test against a circular target. The test point is the rectangle's Left and
        /// its Top shifted by Height/2 − Width/2, which is −20 for a 60 by 20 bar, measured against
        /// the target's corner. The hit radius is Width/2 plus the target's radius: 30 + 15 = 45. A
        /// bar at (100, 100) against a target at (100, 80) gives a = 0 and b = 0, which is a hit.
        /// </summary>
        private void CheckAttackRec(ClassBullet classBullet)
        {
            string nameTarget;
            string nameTargetHp;
            if (classBullet.BartenderShot)
            {
                nameTarget = NameMaou;
                nameTargetHp = NameYourHp;
            }
            else
            {
                nameTarget = NameBartender;
                nameTargetHp = NameBartenderHp;
            }
            var ellipse = (Ellipse)LogicalTreeHelper.FindLogicalNode(this.canvasMain, nameTarget);

            var a = classBullet.Rectangle.Margin.Left - ellipse.Margin.Left;
            var b = classBullet.Rectangle.Margin.Top + classBullet.Rectangle.Height / 2 - classBullet.Rectangle.Width / 2 - ellipse.Margin.Top;
            var c = Math.Sqrt(a * a + b * b);
            if (c <= classBullet.Rectangle.Width / 2 + ellipse.Width / 2)
            {
                var targetHp = ((TextBlock)LogicalTreeHelper.FindLogicalNode(canvasMain, nameTargetHp));

                int targetHpValue = Convert.ToInt32(targetHp.Text);

                targetHp.Text = (targetHpValue - 1).ToString();
                // Same damage and sound request as CheckAttack.
                flagPlaySE = true;
                se = SE.Battle001;
            }
        }
        /// <summary>
        /// Keeps the client size current for layout and bounds checks. The casts truncate
        /// fractional sizes, so 783.6 becomes 783.
        /// </summary>
        private void canvasTop_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var size = e.NewSize;
            this.sizeClientWinWidth = (int)size.Width;
            this.sizeClientWinHeight = (int)size.Height;
        }

        /// <summary>
        /// Handles input only while Status is Battle; in any other status every key is ignored.
        /// Space fires one shot per press toward the mouse, while A, W, S and D only set held flags
        /// for MethodTimerMove.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (Status)
            {
                case Status.None:
                    break;
                case Status.Menu:
                    break;
                case Status.Battle:
                    if (e.Key == Key.Space)
                    {
                        if (FlagKeyDown)
                        {
                            return;
                        }

                        // The player sprite is found before the latch is set, so a Space press
                        // with no sprite leaves FlagKeyDown clear.
                        var maou = ((Ellipse)LogicalTreeHelper.FindLogicalNode(canvasMain, NameMaou));

                        if (maou == null)
                        {
                            return;
                        }

                        FlagKeyDown = true;


                        // Every level counts shots in MaouShotCount. When the count reaches 5 on
                        // levels 0 to 2, or 2 on levels 3 and 4, the shot is an 80-pixel bullet
                        // and the count resets; otherwise it is a 30-pixel bullet. On level 0,
                        // presses 1 to 4 fire small shots and press 5 fires the large one. On
                        // level 3, small and large shots alternate.
                        if (this.level == 0)
                        {
                            MaouShotCount++;
                            if (MaouShotCount >= 5)
                            {
                                var classBulletM = new ClassBullet();

                                classBulletM.Ellipse = new Ellipse()
                                {
                                    Width = 80,
                                    Height = 80,
                                    Fill = Brushes.Black,
                                    Margin = maou.Margin
                                };
                                classBulletM.BartenderShot = false;
                                classBulletM.Speed = 30;
                                // Target is the mouse position relative to this window at the
                                // moment of the key press.
                                classBulletM.Target = Mouse.GetPosition(this);
                                classBulletM.SetVec = false;
                                // Set runs right away for this single shot, instead of in a batch
                                // pass as for the bartender's volleys.
                                classBulletM.Set();
                                ListClassBullet.Add(classBulletM);

                                // タップされたポジションに行く

                                canvasMain.Children.Add(classBulletM.Ellipse);
                                // The counter resets only after a large shot. The return skips the
                                // small-shot code, so each press fires exactly one bullet.
                                this.MaouShotCount = 0;
                                return;
                            }
                            var classBullet = new ClassBullet();

                            classBullet.Ellipse = new Ellipse()
                            {
                                Width = 30,
                                Height = 30,
                                Fill = Brushes.Black,
                                Margin = maou.Margin
                            };
                            classBullet.BartenderShot = false;
                            classBullet.Speed = 30;
                            classBullet.Target = Mouse.GetPosition(this);
                            classBullet.SetVec = false;
                            classBullet.Set();
                            ListClassBullet.Add(classBullet);

                            // タップされたポジションに行く

                            canvasMain.Children.Add(classBullet.Ellipse);

                        }
                        else if (this.level == 1)
                        {

                            MaouShotCount++;
                            if (MaouShotCount >= 5)
                            {
                                var classBulletM = new ClassBullet();

                                classBulletM.Ellipse = new Ellipse()
                                {
                                    Width = 80,
                                    Height = 80,
                                    Fill = Brushes.Black,
                                    Margin = maou.Margin
                                };
                                classBulletM.BartenderShot = false;
                                classBulletM.Speed = 30;
                                classBulletM.Target = Mouse.GetPosition(this);
                                classBulletM.SetVec = false;
                                classBulletM.Set();
                                ListClassBullet.Add(classBulletM);

                                // タップされたポジションに行く

                                canvasMain.Children.Add(classBulletM.Ellipse);
                                this.MaouShotCount = 0;
                                return;
                            }
                            var classBullet = new ClassBullet();

                            classBullet.Ellipse = new Ellipse()
                            {
                                Width = 30,
                                Height = 30,
                                Fill = Brushes.Black,
                                Margin = maou.Margin
                            };
                            classBullet.BartenderShot = false;
                            classBullet.Speed = 30;
                            classBullet.Target = Mouse.GetPosition(this);
                            classBullet.SetVec = false;
                            classBullet.Set();
                            ListClassBullet.Add(classBullet);

                            // タップされたポジションに行く

                            canvasMain.Children.Add(classBullet.Ellipse);
                        }
                        else if (this.level == 2)
                        {
                            MaouShotCount++;
                            if (MaouShotCount >= 5)
                            {
                                var classBulletM = new ClassBullet();

                                classBulletM.Ellipse = new Ellipse()
                                {
                                    Width = 80,
                                    Height = 80,
                                    Fill = Brushes.Black,
                                    Margin = maou.Margin
                                };
                                classBulletM.BartenderShot = false;
                                classBulletM.Speed = 30;
                                classBulletM.Target = Mouse.GetPosition(this);
                                classBulletM.SetVec = false;
                                classBulletM.Set();
                                ListClassBullet.Add(classBulletM);

                                // タップされたポジションに行く

                                canvasMain.Children.Add(classBulletM.Ellipse);
                                this.MaouShotCount = 0;
                                return;
                            }
                            var classBullet = new ClassBullet();

                            classBullet.Ellipse = new Ellipse()
                            {
                                Width = 30,
                                Height = 30,
                                Fill = Brushes.Black,
                                Margin = maou.Margin
                            };
                            classBullet.BartenderShot = false;
                            classBullet.Speed = 30;
                            classBullet.Target = Mouse.GetPosition(this);
                            classBullet.SetVec = false;
                            classBullet.Set();
                            ListClassBullet.Add(classBullet);

                            // タップされたポジションに行く

                            canvasMain.Children.Add(classBullet.Ellipse);
                        }
                        else if (this.level == 3)
                        {
                            MaouShotCount++;
                            // Levels 3 and 4 reach the large shot at a count of 2.
                            if (MaouShotCount >= 2)
                            {
                                var classBulletM = new ClassBullet();

                                classBulletM.Ellipse = new Ellipse()
                                {
                                    Width = 80,
                                    Height = 80,
                                    Fill = Brushes.Black,
                                    Margin = maou.Margin
                                };
                                classBulletM.BartenderShot = false;
                                classBulletM.Speed = 30;
                                classBulletM.Target = Mouse.GetPosition(this);
                                classBulletM.SetVec = false;
                                classBulletM.Set();
                                ListClassBullet.Add(classBulletM);

                                // タップされたポジションに行く

                                canvasMain.Children.Add(classBulletM.Ellipse);
                                this.MaouShotCount = 0;
                                return;
                            }
                            var classBullet = new ClassBullet();

                            classBullet.Ellipse = new Ellipse()
                            {
                                Width = 30,
                                Height = 30,
                                Fill = Brushes.Black,
                                Margin = maou.Margin
                            };
                            classBullet.BartenderShot = false;
                            classBullet.Speed = 30;
                            classBullet.Target = Mouse.GetPosition(this);
                            classBullet.SetVec = false;
                            classBullet.Set();
                            ListClassBullet.Add(classBullet);

                            // タップされたポジションに行く

                            canvasMain.Children.Add(classBullet.Ellipse);
                        }
                        else if (this.level == 4)
                        {
                            MaouShotCount++;
                            if (MaouShotCount >= 2)
                            {
                                var classBulletM = new ClassBullet();

                                classBulletM.Ellipse = new Ellipse()
                                {
                                    Width = 80,
                                    Height = 80,
                                    Fill = Brushes.Black,
                                    Margin = maou.Margin
                                };
                                classBulletM.BartenderShot = false;
                                classBulletM.Speed = 30;
                                classBulletM.Target = Mouse.GetPosition(this);
                                classBulletM.SetVec = false;
                                classBulletM.Set();
                                ListClassBullet.Add(classBulletM);

                                // タップされたポジションに行く

                                canvasMain.Children.Add(classBulletM.Ellipse);
                                this.MaouShotCount = 0;
                                return;
                            }
                            var classBullet = new ClassBullet();

                            classBullet.Ellipse = new Ellipse()
                            {
                                Width = 30,
                                Height = 30,
                                Fill = Brushes.Black,
                                Margin = maou.Margin
                            };
                            classBullet.BartenderShot = false;
                            classBullet.Speed = 30;
                            classBullet.Target = Mouse.GetPosition(this);
                            classBullet.SetVec = false;
                            classBullet.Set();
                            ListClassBullet.Add(classBullet);

                            // タップされたポジションに行く

                            canvasMain.Children.Add(classBullet.Ellipse);
                        }
                    }
                    else if (e.Key == Key.A)
                    {
                        // The movement keys share an else-if chain with Space, but each KeyDown
                        // event carries only one key, so holding Space does not block movement
                        // keys.
                        _flagKeyDownA = true;
                    }
                    else if (e.Key == Key.W)
                    {
                        _flagKeyDownW = true;
                    }
                    else if (e.Key == Key.S)
                    {
                        _flagKeyDownS = true;
                    }
                    else if (e.Key == Key.D)
                    {
                        _flagKeyDownD = true;
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Clears the Space latch on any key release during battle, then clears the flag of a
        /// released movement key. Releases outside battle change nothing.
        /// </summary>
        private void Window_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (Status)
            {
                case Status.Battle:
                    FlagKeyDown = false;

                    if (e.Key == Key.A)
                    {
                        _flagKeyDownA = false;
                    }
                    else if (e.Key == Key.W)
                    {
                        _flagKeyDownW = false;
                    }
                    else if (e.Key == Key.S)
                    {
                        _flagKeyDownS = false;
                    }
                    else if (e.Key == Key.D)
                    {
                        _flagKeyDownD = false;
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Resolves the file path for the effect and passes a new CachedSound built from it to the
        /// shared ClassAudioPlaybackEngine.Instance, so a new CachedSound is created on every play.
        /// </summary>
        public void PlaySE(SE noSE)
        {
            var fileName = GetUrlSE(noSE);
            var sound = new CachedSound(fileName);
            ClassAudioPlaybackEngine.Instance.PlaySound(sound);
        }

        /// <summary>
        /// Maps an effect to a WAV file under resource. The path is built from
        /// Environment.CurrentDirectory, as the config path is, so both depend on the working
        /// directory the process starts in. Unknown values fall back to the Battle001 sound.
        /// </summary>
        private string GetUrlSE(SE noSE)
        {
            string fileName;
            switch (noSE)
            {
                case SE.Battle001:
                    fileName = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"resource/bat18.wav");
                    break;
                case SE.Magic001:
                    fileName = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"resource/mag27.wav");
                    break;
                default:
                    fileName = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"resource/bat18.wav");
                    break;
            }

            return fileName;

        }
    }
}
