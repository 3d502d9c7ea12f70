namespace BradeRo
{
    /// <summary>
    /// 再生機能の共通定数
    /// </summary>
    public static class PlayerConst
    {
        /// <summary>
        /// 1秒あたりの時間単位数 (100ns 単位)
        /// </summary>
        public const long PlayTimeUnit = 10000000;
    }
}
