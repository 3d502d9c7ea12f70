/*
 * Computes bounds for groups of child controls inside a rectangle and applies them through the
 * IBounds SetBounds and SetFrame calls. Each public entry point first stacks the fold controls in
 * fixed-height rows at the bottom of the area, learning the height they take. It then divides the
 * rest among the main controls as a row, a column, a near-square grid, or several side-by-side
 * columns with separators. CheckWidth is the shared column search: it lowers the column count
 * until each column is wide enough, derives the row count, and rejects rows shorter than the
 * DPI-scaled fold height. Rounding leftovers go to the last row or column, and one masked control
 * can be left where it is.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace BradeRo
{
    #region 折り畳みパネル フォルダコントロール配置ユーティリティ

    /// <summary>
    /// Size limits shared by the fold layout and the minimum-height checks of GroupLayout.
    /// </summary>
    public static class Utility_Fold
    {
        /// <summary>
        /// Column-width bounds for fold controls: CheckWidth reduces the column count until a
        /// column is at least FoldWidthMin wide, or clamps it to FoldWidthMax when it is wider.
        /// </summary>
        public static readonly int FoldWidthMin = 100;
        public static readonly int FoldWidthMax = 150;

        /// <summary>
        /// Base row height before scaling; every use multiplies it by AppInfo.AppSetting.DpiScale()
        /// and truncates to int, both as the fold row height and as the smallest row height a
        /// layout accepts.
        /// </summary>
        public static readonly int FoldHeight = 20;

    }

    /// <summary>
    /// フォルダコントロール配置ユーティリティ
    /// <para>Cap に IBounds のインプリメント クラスを渡す</para>
    /// <para>ResizeMovePanel と Panel</para>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class GroupLayout<T> where T : IBounds<T>
    {
        /// <summary>
        /// 配置方法
        /// </summary>
        public enum Layout
        {
            enNon,
            enHorizontal,
            enVertical,
            enTile
        }

        /// <summary>
        /// 共通して使用する配置ロジック
        /// </summary>
        /// <param name="Type">配置方法</param>
        /// <param name="Area">platte領域</param>
        /// <param name="Group">子コントロールコレクション</param>
        /// <param name="GroupMaskIndex">押し出しマスクのコントロールインデックス</param>
        /// <param name="FoldGroup">フォルダコントロールコレクション</param>
        /// <param name="FoldHeight">フォルダ領域の高さ</param>
        public static void Aligne(GroupLayout<T>.Layout Type, Rectangle Area, List<T> Group, int GroupMaskIndex, List<T> FoldGroup, int FoldHeight)
        {
            // With fold controls present, the call below overwrites FoldHeight with the height of
            // the rows they occupy, unless the passed value is not positive or no column count
            // fits, in which case the passed value is kept. With none, it is forced to 0 so the
            // main group gets the whole height.
            if (FoldGroup != null && FoldGroup.Count != 0)
            {
                // 最下部にフォルダ折り畳みコントロールを配置する
                Aligne(Area, FoldGroup, ref FoldHeight);
            }
            else
            {
                FoldHeight = 0;
            }
            // FoldGroupの配置を調整したFoldHeightを使って配置する
            if (Group != null && Group.Count != 0)
            {
                Aligne(Type, Area, Group, GroupMaskIndex, FoldHeight);
            }
        }

        /// <summary>
        /// 共通して使用するフォルダコレクションを最下層部に配置するための配置ロジック
        /// </summary>
        /// <param name="Area">platte領域</param>
        /// <param name="FoldGroup">フォルダコントロールコレクション</param>
        /// <param name="FoldHeight">フォルダ領域の高さ</param>
        private static void Aligne(Rectangle Area, List<T> FoldGroup, ref int FoldHeight)
        {
            // 引数ガード
            if (FoldGroup == null || FoldGroup.Count == 0 || FoldHeight <= 0)
            {
                return;
            }

            int iWidth;
            int iHeight;
            int iWMax;
            int iHMax;

            iWidth = Area.Width;
            iHeight = Area.Height;
            // Starts with every fold control in one row; CheckWidth lowers the column count until
            // columns are 100 to 150 px wide. Example: Area.Width 400 and 5 folds gives 80 px, too
            // narrow, so 4 columns of 100 px over 2 rows.
            iWMax = FoldGroup.Count;
            iHMax = 1; // have to be 1

            if (!CheckWidth(
                FoldGroup.Count, // total
                Utility_Fold.FoldWidthMax, // MAX Width
                Utility_Fold.FoldWidthMin, // MIN Width
                ref iWMax, // COUNT of Width
                ref iWidth, // Width/w
                ref iHMax, // COUNT of Height
                ref iHeight)) // Height/h
            {
                // On failure the folds keep their old bounds and FoldHeight keeps the value passed
                // in.
                return;
            }
            for (int h = 0; h < iHMax; h++)
            {
                for (int w = 0; w < iWMax; w++)
                {
                    int iIndex = h * iWMax + w;
                    if (iIndex < FoldGroup.Count)
                    {
                        // Rows are first placed from Area.Y down; the shift to the bottom of Area
                        // happens after FoldHeight is known. Each fold gets the scaled base
                        // height, not the per-row height CheckWidth returned.
                        FoldGroup[iIndex].SetBounds(
                            Area.X + (iWidth * w),
                            Area.Y + ((int)(Utility_Fold.FoldHeight * AppInfo.AppSetting.DpiScale()) * h),
                            iWidth,
                            (int)(Utility_Fold.FoldHeight * AppInfo.AppSetting.DpiScale()));
                    }
                }
            }
            // FoldGroup : 配置が決まったので、FoldHeight を再計算する
            FoldHeight = (int)(Utility_Fold.FoldHeight*AppInfo.AppSetting.DpiScale()) * iHMax;

            // FoldGroup : Areaに対してFoldGroupを配置する
            foreach (T A in FoldGroup)
            {
                // Top already includes Area.Y, so adding Area.Height - FoldHeight moves the block
                // to end at the bottom of Area; with Area.Y 0 and height 300 the example rows land
                // at 260 and 280.
                A.Top = Area.Height - FoldHeight + A.Top;
            }
        }

        /// <summary>
        /// 共通して使用する配置ロジック
        /// </summary>
        /// <param name="Type">配置方法</param>
        /// <param name="Area">platte領域</param>
        /// <param name="Group">子コントロールコレクション</param>
        /// <param name="GroupMaskIndex">押し出しマスクのコントロールインデックス</param>
        /// <param name="FoldHeight">フォルダ領域の高さ</param>
        private static void Aligne(Layout Type, Rectangle Area, List<T> Group, int GroupMaskIndex, int FoldHeight)
        {
            // With no controls there is nothing to divide by, so nothing moves.
            if (Group == null || Group.Count == 0)
            {
                return;
            }

            int iWidth;
            int iHeight;
            int iWMax;
            int iHMax;

            // 行列数および行列サイズの算出
            switch (Type)
            {
                // Starts with every control in one row and lets CheckWidth drop columns until each
                // is at least 100 px. int.MaxValue as the maximum means the width is Area.Width
                // divided by the final column count; e.g. 5 controls in 350 px become 3 columns of
                // 116 px over 2 rows.
                case Layout.enHorizontal:
                    iWidth = Area.Width; // To be set
                    iHeight = Area.Height - FoldHeight; // WORK
                    iWMax = Group.Count; // TPTAL
                    iHMax = 1; // have to be 1

                    if (!CheckWidth(
                        Group.Count, // total
                        int.MaxValue, // MAX Width
                        Utility_Fold.FoldWidthMin, // MIN Width
                        ref iWMax, // COUNT of Width
                        ref iWidth, // Width/w
                        ref iHMax, // COUNT of Height
                        ref iHeight)) // Height/h
                    {
                        return;
                    }
                    break;
                case Layout.enVertical:
                    iWidth = Area.Width;
                    // One column: each control gets an equal share of the height above the folds,
                    // and nothing moves when that share is below the scaled fold height.
                    iHeight = (Area.Height - FoldHeight) / Group.Count;
                    iWMax = 1;
                    iHMax = Group.Count;

                    if (iHeight < (int)(Utility_Fold.FoldHeight*AppInfo.AppSetting.DpiScale()))
                    {
                        return;
                    }
                    break;
                case Layout.enTile:
                    // Starts from the smallest square grid that holds every control: 5 controls
                    // give floor(sqrt 5) = 2, too small, so 3 columns. CheckWidth may still reduce
                    // this if columns fall under 100 px.
                    iWMax = (int)Math.Sqrt(Group.Count);
                    if (Group.Count > (iWMax * iWMax))
                    {
                        iWMax++;
                    }
                    iWidth = Area.Width; // TBS
                    iHeight = Area.Height - FoldHeight; // WORK
                    // Placeholder; CheckWidth overwrites it with the row count.
                    iHMax = 1;

                    if (!CheckWidth(
                        Group.Count, // total
                        int.MaxValue, // MAX Width
                        Utility_Fold.FoldWidthMin, // MIN Width
                        ref iWMax, // COUNT of Width
                        ref iWidth, // Width/w
                        ref iHMax, // COUNT of Height
                        ref iHeight)) // Height/h
                    {
                        return;
                    }
                    break;
                // enNon and any other value leave every control as it is.
                default:
                    return;
            }

            // 行列数分ループする
            for (int h = 0; h < iHMax; h++)
            {
                for (int w = 0; w < iWMax; w++)
                {
                    // Controls fill the grid row by row; cells past Group.Count in the last row
                    // stay empty, and the control at GroupMaskIndex keeps its current bounds.
                    int iIndex = h * iWMax + w;
                    if (iIndex < Group.Count && iIndex != GroupMaskIndex)
                    {
                        if (h == iHMax - 1)
                        { // 最終行の高さは余りで指定する
                            // The last row takes all height left above the folds, so the division
                            // remainder is not lost: 310 px over 3 rows gives rows of 103, 103 and
                            // 104.
                            int iHeight2 = Area.Height - FoldHeight - iHeight * h;
                            Group[iIndex].SetBounds(
                                Area.X + (iWidth * w),
                                Area.Y + (iHeight * h),
                                iWidth, iHeight2);
                        }
                        else {
                            Group[iIndex].SetBounds(
                                Area.X + (iWidth * w),
                                Area.Y + (iHeight * h),
                                iWidth,
                                iHeight);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Width からコントロール配置方法を決定する
        /// ※コントロールのサイズ順を決める簡易ロジック
        /// </summary>
        /// <param name="Count"></param>
        /// <param name="MaxWidth"></param>
        /// <param name="MinWidth"></param>
        /// <param name="W_Max"></param>
        /// <param name="Width"></param>
        /// <param name="H_Max"></param>
        /// <param name="Height"></param>
        /// <returns></returns>
        private static bool CheckWidth(int Count, int MaxWidth, int MinWidth,
            ref int W_Max, ref int Width, ref int H_Max, ref int Height)
        {
            // With Count 0 the row count would be 0, and dividing Height by it below would throw.
            if (Count <= 0)
            {
                return false;
            }

            int iWidth;
            // Searches downward from the caller's W_Max for a column count whose width fits
            // between MinWidth and MaxWidth.
            while (true)
            {
                // Reached when even one column is narrower than MinWidth, or W_Max started at 0 or
                // below. A single column of the full Width is used, which means one row per item.
                if (W_Max <= 0)
                {
                    // The divisor and remainder cannot be calculated
                    W_Max = 1;
                    iWidth = Width;
                    break;
                }
                if (MinWidth <= (Width / W_Max)
                    && (Width / W_Max) <= MaxWidth)
                {
                    // 横幅決定
                    iWidth = Width / W_Max;
                    break;
                }

                // ウィンドウ幅からコントロールサイズを決定する
                if (MaxWidth < (Width / W_Max))
                {
                    iWidth = MaxWidth;
                    break;
                }
                // Fewer columns make each one wider; the loop ends at the latest when W_Max
                // reaches 0.
                W_Max -= 1;
            }

            // 以下は 横幅が決まった場合の共通ロジックである

            // 縦行数算出
            H_Max = Count / W_Max;
            if (Count % W_Max != 0)
            {
                H_Max += 1;
            }

            // 縦幅決定
            int iHeight = Height / H_Max;

            // 縦幅 < 高さ
            if (iHeight < (int)(Utility_Fold.FoldHeight*AppInfo.AppSetting.DpiScale()))
            {
                return false;
            }

            // Only on success are the caller's Width and Height replaced with the per-cell size.
            Width = iWidth;
            Height = iHeight;
            return true;
        }

        /// <summary>
        /// 共通して使用する配置ロジック
        /// <para>縦方向に移動行がある行の配置にも使用する</para>
        /// </summary>
        /// <param name="Area"></param>
        /// <param name="Group"></param>
        /// <param name="GroupMask"></param>
        /// <param name="FoldGroup"></param>
        /// <param name="FoldHeight"></param>
        /// <param name="TitleWidth"></param>
        /// <param name="ExtraHeight"></param>
        /// <param name="Separator"></param>
        /// <param name="RowWidth"></param>
        public static void VerticalAligne(Rectangle Area, List<List<T>> Group, T GroupMask, List<T> FoldGroup,
                                     int FoldHeight, int TitleWidth,
                                     List<List<int>> ExtraHeight, List<ResizeMovePanel> Separator, List<int> RowWidth)
        {
            // Same fold handling as the Layout-based Aligne: FoldHeight becomes the fold rows'
            // height, or 0 when there are no folds.
            if (FoldGroup != null && FoldGroup.Count != 0)
            {
                // 最下部にフォルダ折り畳みコントロールを配置する
                Aligne(Area, FoldGroup, ref FoldHeight);
            }
            else
            {
                FoldHeight = 0;
            }

            // FoldGroupの配置を調整したFoldHeightを使って配置する
            VerticalAligne(Area, Group, GroupMask, FoldHeight, TitleWidth, ExtraHeight, Separator, RowWidth);
        }

        /// <summary>
        /// 共通して使用する縦方向に移動行がある行の配置ロジック
        /// </summary>
        /// <param name="Area"></param>
        /// <param name="Group"></param>
        /// <param name="GroupMask"></param>
        /// <param name="FoldHeight"></param>
        /// <param name="TitleWidth"></param>
        /// <param name="ExtraHeight"></param>
        /// <param name="Separator"></param>
        /// <param name="RowWidth"></param>
        private static void VerticalAligne(Rectangle Area, List<List<T>> Group, T GroupMask,
                                      int FoldHeight, int TitleWidth,
                                      List<List<int>> ExtraHeight, List<ResizeMovePanel> Separator, List<int> RowWidth)
        {
            // Group holds one list per side-by-side column; ExtraHeight and RowWidth need one
            // entry per column and Separator one per gap between columns, otherwise nothing is
            // laid out.
            if (Group == null || Group.Count == 0
                || ExtraHeight == null || ExtraHeight.Count == 0
                || RowWidth == null || RowWidth.Count == 0
                || Separator == null
                || Group.Count != ExtraHeight.Count
                || Group.Count != RowWidth.Count
                || (Group.Count - 1) != Separator.Count)
            {
                return;
            }

            for (int h = 0; h < Group.Count; h++)
            {
                // An empty column is skipped, but its RowWidth still shifts later columns, because
                // iX sums every earlier width.
                if(Group[h].Count == 0)
                {
                    continue;
                }

                int iX = Area.X;
                // Column h starts after the sum of RowWidth[0..h-1]; e.g. widths 300 and 200 put
                // the third column at Area.X + 500.
                for (int i = 0; i <= h - 1; i++)
                {
                    iX += RowWidth[i];
                }

                bool bSeparator = false;
                int iSepWidth = 0;
                // Every column but the last is followed by a separator, whose current width is
                // taken out of that column's own width.
                if ((h + 1) < Group.Count)
                {
                    iSepWidth = Separator[h].Width;
                    bSeparator = true;
                }

                // RowWidth[h]（分割画面幅） - iSepWidth（画面幅分割線） が 0未満だった場合には配置を行わない
                if ((RowWidth[h] - iSepWidth) >= 0)
                {
                    // 行列配置
                    VerticalAligne(
                        new Rectangle(
                            iX,
                            Area.Y,
                            RowWidth[h] - iSepWidth,
                            Area.Height)
                            ,
                        Group[h],
                        GroupMask,
                        FoldHeight,
                        TitleWidth,
                        ExtraHeight[h]);
                    // 画面分割配置
                    if (bSeparator)
                    {
                        // The separator is placed at the right edge and top of the column's first
                        // control, so it relies on that control's bounds having just been set. It
                        // keeps its width and spans the full Area height, folds included.
                        Separator[h].SetBounds(
                            Group[h][0].Bounds.Right, // PaletteViewの右端
                            Group[h][0].Bounds.Top, // 一つ目のCapturerの上の位置
                            Separator[h].Bounds.Width, // 既存
                            Area.Height); // Area（外部指定）全体の高さと同じ高さ
                    }
                }
            }
        }


        /// <summary>
        /// 共通して使用する配置ロジック
        /// </summary>
        /// <param name="Area">platte領域</param>
        /// <param name="Group">子コントロールコレクション</param>
        /// <param name="GroupMask">押し出しマスクのコントロールインデックス</param>
        /// <param name="FoldHeight">フォルダ領域の高さ</param>
        /// <param name="TitleWidth">タイトルが表示されている場合の分割幅</param>
        /// <param name="ExtraHeight">子コントロール間のスペースのリスト</param>
        private static void VerticalAligne(Rectangle Area, List<T> Group, T GroupMask, int FoldHeight, int TitleWidth, List<int> ExtraHeight)
        {
            // Needs one ExtraHeight entry per control; otherwise nothing moves.
            if (Group == null || Group.Count == 0
                || ExtraHeight == null || ExtraHeight.Count == 0
                || Group.Count != ExtraHeight.Count)
            {
                return;
            }

            int iExtraHeight = 0;
            if (ExtraHeight != null)
            {
                iExtraHeight = ExtraHeight.Sum();
            }

            // Each control gets an equal base share of the height left after the folds and all
            // extra spacing, and iAmari is the remainder. Example: height 103, no folds and three
            // zero extras give 34 each with iAmari 1.
            int iHeight = (Area.Height - FoldHeight - iExtraHeight) / Group.Count;
            int iAmari = (Area.Height) - (iHeight * Group.Count + iExtraHeight + FoldHeight);

            int iY = 0;
            for (int h = 0; h < Group.Count; h++)
            {
                int iExtraHeightI = 0;
                if (ExtraHeight != null)
                {
                    iExtraHeightI = ExtraHeight[h];
                }
                // A control's own ExtraHeight entry is added to its height, so that spacing
                // belongs to its cell.
                int iHeight2 = iHeight + iExtraHeightI;
                if (h == (Group.Count - 1))
                { // 最終行の高さは余りで指定する
                    // The last control takes whatever height remains above the folds, absorbing
                    // rounding.
                    iHeight2 = Area.Height - FoldHeight - iY;
                }
                // In the example, the first control becomes 35, the second 34, and the last 103 -
                // 69 = 34.
                if (iAmari != 0)
                { // 余りは上から順に 1ずつ足す
                    iHeight2++;
                    iAmari--;
                }

                // A non-positive height is raised to 1 px before it reaches SetBounds.
                if (iHeight2 <= 0)
                {
                    iHeight2 = 1;
                }

                // The masked control, found with Equals, is not moved, but it still uses its share
                // of height and still gets its frame flags below.
                if (!Group[h].Equals(GroupMask))
                {
                    Group[h].SetBounds(
                        Area.X + TitleWidth,
                        Area.Y + iY,
                        Area.Width - TitleWidth,
                        iHeight2);
                }

                // 枠線の有無を設定する
                List<bool> bFrame = new List<bool>()
                {
                    true,true,true,true,
                };
                // Only the last control in the column keeps the fourth frame flag set.
                if (h != Group.Count - 1)
                {
                    bFrame[3] = false;
                }
                Group[h].SetFrame(bFrame);

                // iY advances for the masked control too, so the controls after it sit where they
                // would without the mask.
                iY += iHeight2;
            }
        }

        /// <summary>
        /// 共通して使用する配置ロジック
        /// </summary>
        /// <param name="Area">platte領域</param>
        /// <param name="Group">子コントロールコレクション</param>
        /// <param name="GroupMaskIndex">押し出しマスクのコントロールインデックス</param>
        /// <param name="FoldGroup">フォルダコントロールコレクション</param>
        /// <param name="FoldHeight">フォルダ領域の高さ</param>
        /// <param name="TitleWidth">タイトルが表示されている場合の分割幅</param>
        /// <param name="ExtraWidth">横行の場合： 子コントロール間のスペースのリスト<para>縦のindex:0は一行目。1は二行目以降</para><para>横のindex:0は一列目。1は二列目以降</para></param>
        /// <param name="ExtraHeight">縦列の場合： 子コントロール間のスペースのリスト<para>縦のindex:0は一行目。1は二行目以降</para><para>横のindex:0は一列目。1は二列目以降</para></param>
        public static void TileAligne(Rectangle Area, List<T> Group, int GroupMaskIndex, List<T> FoldGroup, int FoldHeight, int TitleWidth, List<int> ExtraWidth, List<int> ExtraHeight)
        {
            // Same fold handling as the other public entry points before the grid is laid out.
            if (FoldGroup != null && FoldGroup.Count != 0)
            {
                // 最下部にフォルダ折り畳みコントロールを配置する
                Aligne(Area, FoldGroup, ref FoldHeight);
            }
            else
            {
                FoldHeight = 0;
            }
            // FoldGroupの配置を調整したFoldHeightを使って配置する
            TileAligne(Area, Group, GroupMaskIndex, FoldHeight, TitleWidth, ExtraWidth, ExtraHeight);
        }

        /// <summary>
        /// Lays Group out as a near-square grid with TitleWidth before each cell. Each spacing list
        /// has two entries: index 0 for the first row or column, index 1 for all others.
        /// </summary>
        private static void TileAligne(Rectangle Area, List<T> Group, int GroupMaskIndex, int FoldHeight, int TitleWidth, List<int> ExtraWidth, List<int> ExtraHeight)
        {
            // Exactly two entries are required in each spacing list; anything else leaves every
            // control as it is.
            if (Group != null && Group.Count != 0
                && ExtraWidth != null && ExtraWidth.Count == 2
                && ExtraHeight != null && ExtraHeight.Count == 2)
            {
                // Example: 5 controls give w = 3 columns and h = 2 rows.
                int w = (int)Math.Sqrt(Group.Count);
                if (Group.Count > (w * w))
                {
                    w++;
                }
                int h = Group.Count / w;
                if (Group.Count % w != 0)
                {
                    h++;
                }

                // Horizontal overhead is one TitleWidth per column, the first column's extra, and
                // the other columns' extra. E.g. Area.Width 620, TitleWidth 0, ExtraWidth [10, 5]
                // and 3 columns give 20 px of overhead and iWidth 200.
                int iExtraWidth = TitleWidth * w + ExtraWidth[0] + ExtraWidth[1] * (w - 1);
                int iWidth = (Area.Width - iExtraWidth) / w;
                // Only an exact 0 stops here; height is checked against the scaled fold height
                // below.
                if (iWidth == 0)
                {
                    return;
                }
                // Both entries are subtracted once each, whatever the row count.
                int iExtraHeight = ExtraHeight.Sum();
                int iHeight = (Area.Height - FoldHeight - iExtraHeight) / h;

                if (iHeight < (int)(Utility_Fold.FoldHeight*AppInfo.AppSetting.DpiScale()))
                {
                    // ウィンドウコントロール列を最低限表示する高さがない場合は
                    // ウィンドウコントロール列表示は行わない
                    return;
                }

                int iTotalY = 0;
                int iCount = 0;
                for (int i = 0; i < h; i++)
                {
                    int iExraHeight2;
                    if (i == 0)
                    {
                        iExraHeight2 = ExtraHeight[0];
                    }
                    else
                    {
                        iExraHeight2 = ExtraHeight[1];
                    }
                    // The first row adds ExtraHeight[0], later rows ExtraHeight[1]; the last row
                    // instead fills to the top of the folds.
                    int iHeight2 = iHeight + iExraHeight2;
                    if (i == (h - 1))
                    { // 最終行の高さは余りで指定する
                        iHeight2 = Area.Height - FoldHeight - iTotalY;
                    }
                    // Each row restarts at TitleWidth, and every cell is followed by another
                    // TitleWidth before the next one.
                    int iTotalX = TitleWidth;
                    for (int j = 0; j < w; j++)
                    {
                        int iExtraWidth2;
                        if (j == 0)
                        {
                            iExtraWidth2 = ExtraWidth[0];
                        }
                        else
                        {
                            iExtraWidth2 = ExtraWidth[1];
                        }
                        int iWidth2 = iWidth + iExtraWidth2;
                        if (j == (w - 1))
                        { // 最終列の幅は余りで指定する
                            // The last column fills to the right edge; in the example the cells
                            // are 210, 205 and 620 - 415 = 205 px wide.
                            iWidth2 = Area.Width - iTotalX;
                        }

                        // The control at GroupMaskIndex is not moved, but it still counts as a
                        // cell and gets frame flags.
                        if (iCount != GroupMaskIndex)
                        {
                            // iCount が押し出しマスクのコントロールでなければ配置する
                            Group[iCount].SetBounds(
                                Area.X + iTotalX,
                                Area.Y + iTotalY,
                                iWidth2, iHeight2);
                        }

                        // 枠線の有無を設定する
                        List<bool> bFrame = new List<bool>()
                        {
                            true,true,true,true,
                        };
                        // The third frame flag is cleared for cells that are neither in the last
                        // column nor the last control; the fourth is cleared for cells not in the
                        // last row.
                        if ((j != (w - 1))
                            && iCount != (Group.Count - 1))
                        {
                            bFrame[2] = false;
                        }
                        if (i != (h - 1))
                        {
                            bFrame[3] = false;
                        }
                        Group[iCount].SetFrame(bFrame);

                        iTotalX = iTotalX + iWidth2 + TitleWidth;
                        iCount++;

                        // When the last control ends a partly filled bottom row, the controls in
                        // the row above over the empty cells get their fourth frame flag set
                        // again, since nothing lies below them. With 5 controls in 3 columns,
                        // control 2 is the one updated.
                        if (iCount == Group.Count)
                        {
                            // 最下段で列数に満たない場合
                            if (1 <= i)
                            {
                                j++;
                                for (; j < w; j++)
                                {
                                    int iI = j + (i - 1) * w;
                                    if (iI < Group.Count)
                                    {
                                        List<bool> bFrame2 = Group[iI].GetFrame();
                                        bFrame2[3] = true;
                                        Group[iI].SetFrame(bFrame2);
                                    }
                                }
                            }
                            // Leaves the column loop; the row loop also ends, because this is
                            // always the last row.
                            break;
                        }
                    }

                    iTotalY = iTotalY + iHeight2;
                }
            }
        }

        /// <summary>
        /// ViewPaneを2次元Listをコレクションとして用いるタイルレイアウト用
        /// </summary>
        /// <param name="Area">大きさ決定用の領域矩形情報</param>
        /// <param name="PaddingW">Axis:Xの余白</param>
        /// <param name="PaddingH">Axis:Yの余白</param>
        /// <param name="Group">ウィンドウコレクション</param>
        public static void TileAligne(Rectangle Area, List<int> PaddingW, List<int> PaddingH, List<List<T>> Group)
        {
            // Each inner list is one column of cells; every cell gets the same size.
            if (Group == null || Group.Count == 0)
            {
                return;
            }

            // 横に行数を作る
            int X = Group.Count;

            // 縦の行数はmaxを求める
            int Y = -1;
            // The row count is the longest inner list; shorter columns leave empty cells at the
            // bottom.
            foreach (List<T> n in Group)
            {
                if (Y < n.Count)
                {
                    Y = n.Count;
                }
            }

            // Y stays 0 when every inner list is empty, which would otherwise divide by zero.
            if (Y <= 0)
            {
                return;
            }

            // X, Yのサイズ
            int iX = (Area.Width - PaddingW.Sum()) / X;
            // Cell width is the area minus all padding, divided by the column count; e.g. width
            // 330 with PaddingW [10, 20] over 3 columns gives 100.
            if (iX == 0)
            {
                return;
            }
            int iY = (Area.Height - PaddingH.Sum()) / Y;
            if (iY == 0)
            {
                return;
            }

            // 開始位置
            int TotalX = 0;
            // PaddingW[i] is read after each column but the last, and PaddingH[j] after each cell
            // but the last in its column. The lists therefore need at least Group.Count - 1
            // entries and the longest column's count - 1 entries.
            for (int i = 0; i < Group.Count; i++)
            {
                int TotalY = 0;
                for (int j = 0; j < Group[i].Count; j++)
                {
                    Group[i][j].SetBounds(Area.X + TotalX, Area.Y + TotalY, iX, iY);
                    if (j != (Group[i].Count - 1))
                    {
                        TotalY += (iY + PaddingH[j]);
                    }
                }
                if (i != (Group.Count - 1))
                {
                    TotalX = TotalX + iX + PaddingW[i];
                }
            }
        }
    }

    #endregion
}
