using System.Text.Json;

namespace BartenderShot
{
    /// <summary>
    /// 全体設定クラス
    /// </summary>
    public class Config
    {
        /// <summary>
        /// ステージ１クリア
        /// </summary>
        public bool ClearDay1 { get; set; }
        /// <summary>
        /// ステージ２クリア
        /// </summary>
        public bool ClearDay2 { get; set; }
        /// <summary>
        /// ステージ３クリア
        /// </summary>
        public bool ClearDay3 { get; set; }
        /// <summary>
        /// ステージ４クリア
        /// </summary>
        public bool ClearDay4 { get; set; }
        /// <summary>
        /// ステージ５クリア
        /// </summary>
        public bool ClearDay5 { get; set; }
    }
}
