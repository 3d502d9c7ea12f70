namespace BradeRo
{
    /// <summary>
    /// 定数
    /// </summary>
    public class MF_VideoPlayerConst
    {

        /// <summary>
        /// 待つタイマーの大きさ
        /// </summary>
        public const int TimerStandBy = 10;

        /// <summary>
        /// タイムアウト（ｍｓ)
        /// </summary>
        public const long TimeOut = 10000;
    }
}
