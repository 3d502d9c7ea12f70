/*
 * Holds application-wide UI resources: five families of DPI-sized cursors, plus references to a
 * status-bar label and a progress bar. Each Set*Cursor call rebuilds one five-slot list from a
 * cursor stream. CustomCursor splits the stream into bitmaps with hot spots, each bitmap is
 * processed again, and SetCursor files the result into the slot matching its width. The Get*Cursor
 * methods read those lists through GetCursor, which picks a slot by DPI scale and falls back to
 * smaller slots. The label and progress bar are assigned from outside and updated through
 * LabelText and SetProgress, whose setters skip their work while unset.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BradeRo
{
    public class AppResource
    {
        /// <summary>
        /// True once any Set*Cursor method has completed; nothing in this class sets it back to
        /// false.
        /// </summary>
        public bool ColorCursor { get { return gColorCursor; } }
        //カーソルリスト
        private List<Cursor> gCrossPointer;
        private List<Cursor> gHandPointer;
        private List<Cursor> gHandGrip;
        private List<Cursor> gFingerPointer;
        private List<Cursor> gFingerGrip;
        //カラーカーソルであることを示すフラグ
        private bool gColorCursor = false;

        //ステータス
        private ToolStripProgressBar gProgress;
        public ToolStripProgressBar Progress { set { gProgress = value; } }
        /// <summary>
        /// Static, so one label is shared by every AppResource instance, even though it is assigned
        /// through an instance setter.
        /// </summary>
        private static ToolStripStatusLabel gLabel;
        public ToolStripStatusLabel Label { set { gLabel = value; } }
        public string LabelText
        {
            // Unlike the setter, the getter has no null check, so Label must be assigned before
            // LabelText is read.
            get { return gLabel.Text; }
            set
            {
                if (gLabel != null)
                {
                    gLabel.Text = value;
                    //Refreshを呼び出さないとToolStripが更新されないバグを修正
                    if (gLabel.GetCurrentParent() != null)
                    {
                        // The owning strip is refreshed only when the label is attached to one; a
                        // detached label just gets its new text.
                        gLabel.GetCurrentParent().Refresh();
                    }
                }
            }
        }
        //カーソルリソース取得
        public void SetCrossCursor(MemoryStream CurStream)
        {
            // Five slots, one per supported width (32, 48, 64, 96, 128); slots whose width never
            // appears in the stream stay null.
            gCrossPointer = new List<Cursor> { null, null, null, null, null };
            List<Bitmap> MpCursors;
            List<Point> MpSpots;

            //まずはコピーして透過処理する
            CustomCursor.GetBitmap(CurStream, out MpCursors, out MpSpots);
            // Each bitmap is paired with the hot spot at the same index, and only the width
            // decides the slot. A null result from the second GetBitmap leaves that slot
            // untouched, and a later bitmap of the same width overwrites an earlier one.
            for (int i = 0; i < MpCursors.Count; i++)
            {
                int Size = MpCursors[i].Width;
                Point Spot = MpSpots[i];
                Bitmap ManipulatedBitmap = CustomCursor.GetBitmap(MpCursors[i], ref Spot);
                if (ManipulatedBitmap != null)
                {
                    SetCursor(gCrossPointer, Size, ManipulatedBitmap);
                }
            }
            // Set after the loop however many slots were filled, including none.
            gColorCursor = true;
        }
        public void SetHandCursor(MemoryStream CurStream)
        {
            // Same procedure as SetCrossCursor, filling the hand pointer list.
            gHandPointer = new List<Cursor> { null, null, null, null, null };
            List<Bitmap> MpCursors;
            List<Point> MpSpots;

            //まずはコピーして透過処理する
            CustomCursor.GetBitmap(CurStream, out MpCursors, out MpSpots);
            for (int i = 0; i < MpCursors.Count; i++)
            {
                int Size = MpCursors[i].Width;
                Point Spot = MpSpots[i];
                Bitmap ManipulatedBitmap = CustomCursor.GetBitmap(MpCursors[i], ref Spot);
                if (ManipulatedBitmap != null)
                {
                    SetCursor(gHandPointer, Size, ManipulatedBitmap);
                }
            }
            gColorCursor = true;
        }
        public void SetHandGripCursor(MemoryStream CurStream)
        {
            // Same procedure as SetCrossCursor, filling the hand grip list.
            gHandGrip = new List<Cursor> { null, null, null, null, null };
            List<Bitmap> MpCursors;
            List<Point> MpSpots;

            //まずはコピーして透過処理する
            CustomCursor.GetBitmap(CurStream, out MpCursors, out MpSpots);
            for (int i = 0; i < MpCursors.Count; i++)
            {
                int Size = MpCursors[i].Width;
                Point Spot = MpSpots[i];
                Bitmap ManipulatedBitmap = CustomCursor.GetBitmap(MpCursors[i], ref Spot);
                if (ManipulatedBitmap != null)
                {
                    SetCursor(gHandGrip, Size, ManipulatedBitmap);
                }
            }
            gColorCursor = true;
        }
        public void SetFingerCursor(MemoryStream CurStream)
        {
            // Same procedure as SetCrossCursor, filling the finger pointer list.
            gFingerPointer = new List<Cursor> { null, null, null, null, null };
            List<Bitmap> MpCursors;
            List<Point> MpSpots;

            //まずはコピーして透過処理する
            CustomCursor.GetBitmap(CurStream, out MpCursors, out MpSpots);
            for (int i = 0; i < MpCursors.Count; i++)
            {
                int Size = MpCursors[i].Width;
                Point Spot = MpSpots[i];
                Bitmap ManipulatedBitmap = CustomCursor.GetBitmap(MpCursors[i], ref Spot);
                if (ManipulatedBitmap != null)
                {
                    SetCursor(gFingerPointer, Size, ManipulatedBitmap);
                }
            }
            gColorCursor = true;
        }
        public void SetFingerGripCursor(MemoryStream CurStream)
        {
            // Same procedure as SetCrossCursor, filling the finger grip list.
            gFingerGrip = new List<Cursor> { null, null, null, null, null };
            List<Bitmap> MpCursors;
            List<Point> MpSpots;

            //まずはコピーして透過処理する
            CustomCursor.GetBitmap(CurStream, out MpCursors, out MpSpots);
            for (int i = 0; i < MpCursors.Count; i++)
            {
                int Size = MpCursors[i].Width;
                Point Spot = MpSpots[i];
                Bitmap ManipulatedBitmap = CustomCursor.GetBitmap(MpCursors[i], ref Spot);
                if (ManipulatedBitmap != null)
                {
                    SetCursor(gFingerGrip, Size, ManipulatedBitmap);
                }
            }
            gColorCursor = true;
        }
        /// <summary>
        /// Maps bitmap width to a slot (32→0, 48→1, 64→2, 96→3, 128→4). Any other width is ignored.
        /// </summary>
        public void SetCursor(List<Cursor> Target, int Size, Bitmap Src)
        {
            // The hot spot is always the bitmap centre, e.g. (16, 16) for a 32-pixel image.
            switch (Size)
            {
                case 32: 
                    Target[0] = CustomCursor.CreateCursor(Src, Src.Width / 2, Src.Height / 2);
                    break;
                case 48: 
                    Target[1] = CustomCursor.CreateCursor(Src, Src.Width / 2, Src.Height / 2);
                    break;
                case 64: 
                    Target[2] = CustomCursor.CreateCursor(Src, Src.Width / 2, Src.Height / 2);
                    break;
                case 96: 
                    Target[3] = CustomCursor.CreateCursor(Src, Src.Width / 2, Src.Height / 2);
                    break;
                case 128: 
                    Target[4] = CustomCursor.CreateCursor(Src, Src.Width / 2, Src.Height / 2);
                    break;
            }
        }

        //カーソルを取得する
        public Cursor GetCrossCursor(double DpiScale)
        {
            // Precondition for all five getters: the matching Set*Cursor must have run first,
            // otherwise the list is null and GetCursor throws when indexing it.
            return GetCursor(gCrossPointer, DpiScale);
        }
        public Cursor GetHandCursor(double DpiScale)
        {
            return GetCursor(gHandPointer, DpiScale);
        }
        public Cursor GetHandGripCursor(double DpiScale)
        {
            return GetCursor(gHandGrip, DpiScale);
        }
        public Cursor GetFingerCursor(double DpiScale)
        {
            return GetCursor(gFingerPointer, DpiScale);
        }
        public Cursor GetFingerGripCursor(double DpiScale)
        {
            return GetCursor(gFingerGrip, DpiScale);
        }
        /// <summary>
        /// Scale ranges map to slots: below 1.5 to 0, 1.5 up to 2.0 to 1, 2.0 up to 3.0 to 2, 3.0
        /// up to 4.0 to 3, and 4.0 or more to 4. When the chosen slot is null, the method recurses
        /// with the lowest value of the next lower range, so it returns the largest filled slot not
        /// above the requested one. Example: scale 2.5 with slot 2 empty recurses at 1.5, and if
        /// slot 1 is also empty it recurses at 1.0 and returns slot 0.
        /// </summary>
        public Cursor GetCursor(List<Cursor> Target, double DpiScale)
        {
            // The recursion ends here, so the result is null only when slot 0 is empty too; scales
            // below 1.0 also land here.
            if (DpiScale < 1.5) { return Target[0]; }
            else if (DpiScale < 2.0)
            {
                if (Target[1] == null)
                {
                    //32＊32にはFalse
                    return GetCursor(Target, 1.0);
                }
                else
                {
                    return Target[1];
                }
            }
            else if (DpiScale < 3.0)
            {
                if (Target[2] == null)
                {
                    //48＊48にはFalse
                    return GetCursor(Target, 1.5);
                }
                else
                {
                    return Target[2];
                }
            }
            else if (DpiScale < 4.0)
            {
                if (Target[3] == null)
                {
                    //64＊64にはFalse
                    return GetCursor(Target, 2.0);
                }
                else
                {
                    return Target[3];
                }
            }
            else
            {
                if (Target[4] == null)
                {
                    //96＊96にはFalse
                    return GetCursor(Target, 3.0);
                }
                else
                {
                    return Target[4];
                }
            }
        }

        //プログレスバーを表示する(Countが0でプログレスを終了する)
        public void SetProgress(int Max, int Count)
        {
            // Does nothing until Progress has been assigned.
            if (gProgress != null)
            {
                // Count 0 is the end signal: the bar is reset and hidden whatever Max is.
                if (Count == 0)
                {
                    gProgress.Value = 0;
                    gProgress.Visible = false;
                    gProgress.Invalidate();
                    return;
                }
                gProgress.Visible = true;
                gProgress.Minimum = 0;
                gProgress.Maximum = Max;
                // The guard keeps Count + 1 within Maximum, because assigning Value outside
                // Minimum..Maximum throws. Example: Max 10, Count 3 sets Value to 4 and then 3.
                // With Count 10 the assignments are skipped, while the bar still becomes visible
                // with the new Maximum.
                if (Count < gProgress.Maximum)
                {
                    gProgress.Value = Count + 1;
                    gProgress.Value = Count;
                }
                gProgress.Invalidate();
            }
        }
    }

}
