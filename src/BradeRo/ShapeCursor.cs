/*
 * Maps the editor's cursor kinds to WinForms cursors and back. The constructor loads the five
 * custom cursors (cross, hand, hand grip, finger, finger grip) once, each at the current DPI
 * scale, and keeps them for the life of the object. The arrow and sizing kinds use the standard
 * Cursors. Get turns a ShapeCursorType into a cursor, and GetType recognizes a cursor by comparing
 * it against the same set, so the two are inverse for those cursors.
 */
using System;

namespace BradeRo
{
    public class ShapeCursor
    {
        /// <summary>
        /// GetType recognizes custom cursors only by comparing them with these fields of this
        /// instance.
        /// </summary>
        private readonly System.Windows.Forms.Cursor gCross;
        private readonly System.Windows.Forms.Cursor gHand;
        private readonly System.Windows.Forms.Cursor gHandGrip;
        private readonly System.Windows.Forms.Cursor gFinger;
        private readonly System.Windows.Forms.Cursor gFingerGrip;

        /// <summary>
        /// DpiScale is read here only, so a later DPI change has no effect until a new ShapeCursor
        /// is created.
        /// </summary>
        public ShapeCursor()
        {
            gCross = AppInfo.AppResource.GetCrossCursor(AppInfo.AppSetting.DpiScale());
            gHand = AppInfo.AppResource.GetHandCursor(AppInfo.AppSetting.DpiScale());
            gHandGrip = AppInfo.AppResource.GetHandGripCursor(AppInfo.AppSetting.DpiScale());
            gFinger = AppInfo.AppResource.GetFingerCursor(AppInfo.AppSetting.DpiScale());
            gFingerGrip = AppInfo.AppResource.GetFingerGripCursor(AppInfo.AppSetting.DpiScale());
        }

        // 사용자 정의 커서들

        public System.Windows.Forms.Cursor Get(ShapeCursorType Type)
        {
            // enArrow, and any kind not listed below, gets the standard arrow.
            switch (Type)
            {
                case ShapeCursorType.enArrow:
                    return System.Windows.Forms.Cursors.Arrow;
                case ShapeCursorType.enFinger:
                    return gFinger;
                case ShapeCursorType.enFingerGrip:
                    return gFingerGrip;
                case ShapeCursorType.enHand:
                    return gHand;
                case ShapeCursorType.enHandGrip:
                    return gHandGrip;
                case ShapeCursorType.enCross:
                    return gCross;
                case ShapeCursorType.enSizeAll:
                    return System.Windows.Forms.Cursors.SizeAll;
                case ShapeCursorType.enSizeRightDown:
                    return System.Windows.Forms.Cursors.SizeNWSE;
                case ShapeCursorType.enSizeVertical:
                    return System.Windows.Forms.Cursors.SizeNS;
                case ShapeCursorType.enSizeRightUp:
                    return System.Windows.Forms.Cursors.SizeNESW;
                case ShapeCursorType.enSizeHorizontal:
                    return System.Windows.Forms.Cursors.SizeWE;
            }
            return System.Windows.Forms.Cursors.Arrow;
        }

        public ShapeCursorType GetType(System.Windows.Forms.Cursor _Cursor)
        {
            // The checks run in this order and stop at the first match. A cursor that matches none
            // of them, including null, is reported as enArrow.
            if (_Cursor == System.Windows.Forms.Cursors.Arrow)
                return ShapeCursorType.enArrow;
            if (_Cursor == gFinger)
                return ShapeCursorType.enFinger;
            if (_Cursor == gFingerGrip)
                return ShapeCursorType.enFingerGrip;
            if (_Cursor == gHand)
                return ShapeCursorType.enHand;
            if (_Cursor == gHandGrip)
                return ShapeCursorType.enHandGrip;
            if (_Cursor == gCross)
                return ShapeCursorType.enCross;
            if (_Cursor == System.Windows.Forms.Cursors.SizeAll)
                return ShapeCursorType.enSizeAll;
            if (_Cursor == System.Windows.Forms.Cursors.SizeNWSE)
                return ShapeCursorType.enSizeRightDown;
            if (_Cursor == System.Windows.Forms.Cursors.SizeNS)
                return ShapeCursorType.enSizeVertical;
            if (_Cursor == System.Windows.Forms.Cursors.SizeNESW)
                return ShapeCursorType.enSizeRightUp;
            if (_Cursor == System.Windows.Forms.Cursors.SizeWE)
                return ShapeCursorType.enSizeHorizontal;
            return ShapeCursorType.enArrow;
        }
    }
}
