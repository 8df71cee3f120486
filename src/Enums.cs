namespace BartenderShot
{
    /// <summary>
    /// 画面の状態
    /// </summary>
    public enum Status
    {
        None,
        Menu,
        Battle,
    }

    /// <summary>
    /// 効果音
    /// </summary>
    public enum SE
    {
        Battle001,
        Magic001,
    }

    /// <summary>
    /// 弾の種類
    /// </summary>
    public enum BulletKind
    {
        Normal,
        Rec,
    }
}
