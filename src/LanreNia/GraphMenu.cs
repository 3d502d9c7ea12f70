/*
 * A panel that serves as a horizontal menu bar. It is built from eleven top-level MenuButton
 * fields, and each one gets a caption, a width and a drop-down list of child items in
 * Initializaion. Every opening, closing, click and change callback of those buttons goes to a
 * private handler that raises a matching public event, so other code subscribes to this panel
 * instead of to the buttons. The enabled state is kept in gEnabled and copied onto the top-level
 * buttons. Initializaion must run before the bar is used, because it creates the children, sets
 * Height and adds the buttons to Controls. Remove and Dispose detach and dispose top-level
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BradeRo;

namespace LanreNia
{
	/// <summary>
	/// The eleven top-level buttons are public fields, so callers can pass them to
	/// SetEnabled(MenuButton, bool) or Remove(MenuButton, string). They exist as soon as the panel
	/// is constructed, but they have no caption, children or handlers until Initializaion runs.
	/// </summary>
	public class GraphMenu : Panel, IDisposable
	{

		#region メニューの公開関数

		/// <summary>
		/// Each of these field initialisers only creates an empty MenuButton. SetMenuButton later
		/// gives it its text and width, and Dispose disposes it when the panel is disposed with
		/// Disposing set to true.
		/// </summary>
		public MenuButton File = new MenuButton();

		public MenuButton Select = new MenuButton();

		public MenuButton Edit = new MenuButton();

		public MenuButton Disp = new MenuButton();

		public MenuButton Scroll = new MenuButton();

		public MenuButton Measure = new MenuButton();

		public MenuButton Copy = new MenuButton();

		public MenuButton Shape = new MenuButton();

		public MenuButton Syncro = new MenuButton();

		public MenuButton Info = new MenuButton();

		public MenuButton Lang = new MenuButton();

		#endregion

		#region メニューのイベント

		/// <summary>
		/// The Opening and Closed events are raised with this GraphMenu as sender. Item events in
		/// the File, Select, Disp, Scroll, Measure, Copy, Shape and Syncro menus pass on the child
		/// button that fired as sender. The Edit and Lang item events pass this GraphMenu instead.
		/// </summary>
		public event EventHandler ClickFileOpening;
		public event EventHandler ClickFileClosed;
		public event EventHandler ClickFileRead;
		public event EventHandler ClickFileWrite;
		public event EventHandler ClickFileClose;

		public event EventHandler ClickSelectOpening;
		public event EventHandler ClickSelectClosed;
		public event EventHandler ClickSelectAll;
		public event EventHandler ClickSelectMinimize;
		public event EventHandler ClickSelectRemove;
		public event EventHandler ClickSelectComb;
		public event EventHandler ClickSelectUnComb;
		public event EventHandler ClickSelectAutoCol;
		public event EventHandler ClickSelectSyncOn;
		public event EventHandler ClickSelectSyncOff;

		public event EventHandler ClickEditOpening;
		public event EventHandler ClickEditClosed;
		public event EventHandler ClickEditRemove;
		/// <summary>
		/// This is raised from the closed callback given to the Remove submenu button (the sixth
		/// AddChild argument). It is not raised from the Edit menu's own MenuClosed.
		/// </summary>
		public event EventHandler ClosedEditRemove;
		public event EventHandler ClickEditRemove1L;
		/// <summary>
		/// The Changed events come from the change callback, which is the fifth AddChild argument.
		/// Only the three children under each of the Remove, Fill, Write and Copy submenus are
		/// given one.
		/// </summary>
		public event EventHandler ChangedEditRemove1L;
		public event EventHandler ClickEditRemove1R;
		public event EventHandler ChangedEditRemove1R;
		public event EventHandler ClickEditRemove12;
		public event EventHandler ChangedEditRemove12;
		public event EventHandler ClickEditFill;
		public event EventHandler ClosedEditFill;
		public event EventHandler ClickEditFill1L;
		public event EventHandler ChangedEditFill1L;
		public event EventHandler ClickEditFill1R;
		public event EventHandler ChangedEditFill1R;
		public event EventHandler ClickEditFill12;
		public event EventHandler ChangedEditFill12;
		public event EventHandler ClickEditWrite;
		public event EventHandler ClosedEditWrite;
		public event EventHandler ClickEditWrite1L;
		public event EventHandler ChangedEditWrite1L;
		public event EventHandler ClickEditWrite1R;
		public event EventHandler ChangedEditWrite1R;
		public event EventHandler ClickEditWrite12;
		public event EventHandler ChangedEditWrite12;
		public event EventHandler ClickEditCopy;
		public event EventHandler ClosedEditCopy;
		public event EventHandler ClickEditCopy1L;
		public event EventHandler ChangedEditCopy1L;
		public event EventHandler ClickEditCopy1R;
		public event EventHandler ChangedEditCopy1R;
		public event EventHandler ClickEditCopy12;
		/// <summary>
		/// Subscribers must use this exact name. OnEditCopy12_Changed raises it.
		/// </summary>
		public event EventHandler ChangednEditCopy12;
		public event EventHandler ClickEditOrigin;
		/// <summary>
		/// This is raised only by the single child under the Origin submenu. The Origin button
		/// itself raises ClickEditOrigin.
		/// </summary>
		public event EventHandler ClickEditOrigin5;

		public event EventHandler ClickDispOpening;
		public event EventHandler ClickDispClosed;
		public event EventHandler ClickDispMarker;
		public event EventHandler ClickDispCursorV;
		public event EventHandler ClickDispCursorH;
		public event EventHandler ClickDispHint;
		public event EventHandler ClickDispGrid;
		/// <summary>
		/// The name differs from its source: OnDispReDraw raises this event when the MenuDispReDraw
		/// item is clicked.
		/// </summary>
		public event EventHandler ClickDispReset;

		public event EventHandler ClickScrollOpening;
		public event EventHandler ClickScrollClosed;
		public event EventHandler ClickScrollH;
		public event EventHandler ClickScrollV;

		public event EventHandler ClickMesOpening;
		public event EventHandler ClickMesClosed;
		/// <summary>
		/// The V1 and V2 measure items both raise this one event. The sender, which is the clicked
		/// child button, tells subscribers which of the two was used.
		/// </summary>
		public event EventHandler ClickMesBarV;
		public event EventHandler ClickMesBarH;
		public event EventHandler ClickMesNearest;

		public event EventHandler ClickCopyOpening;
		public event EventHandler ClickCopyClosed;
		public event EventHandler ClickCopyData;
		public event EventHandler ClickCopyBmp;
		public event EventHandler ClickCopyPaste;

		public event EventHandler ClickShapeOpening;
		public event EventHandler ClickShapeClosed;
		public event EventHandler ClickShapeLineFit;
		public event EventHandler ClickShapeExpFit;
		public event EventHandler ClickShapeRectMemo;
		public event EventHandler ClickShapeLine;
		public event EventHandler ClickShapeCircle;
		public event EventHandler ClickShapeAreaSelect;
		public event EventHandler ClickShapeAreaRemove;

		public event EventHandler ClickSyncroOpening;
		public event EventHandler ClickSyncroClosed;
		public event EventHandler ClickSyncroPlay;
		public event EventHandler ClickSyncroPause;
		public event EventHandler ClickSyncroInfo;
		public event EventHandler ClickSyncroApp;

		public event EventHandler ClickInfoOpening;
		public event EventHandler ClickInfoClosed;

		public event EventHandler ClickLangOpening;
		public event EventHandler ClickLangClosed;
		public event EventHandler ClickLangJpn;
		public event EventHandler ClickLangEng;

		#endregion

		/// <summary>
		/// Builds the whole bar. It sizes each top button to its caption, sets the panel height,
		/// creates every child item and wires it to a handler, docks the buttons and finally
		/// applies the stored enabled state. It subscribes with += and appends children with
		/// AddChild. Calling it a second time would attach each Opening and Closed handler again,
		/// so each of those events would fire twice per open.
		/// </summary>
		public void Initializaion()
		{
			// SetMenuButton sets each top button's width from its measured caption and returns the
			// caption height. This list collects those eleven heights so that the bar can be made
			// tall enough for the tallest one.
			List<int> Size = new List<int>() { SetMenuButton(this.File, CanvasMenu.MenuFile, CheckButton.ButtonType.enOnce),
				SetMenuButton(this.Select, CanvasMenu.MenuSelect, CheckButton.ButtonType.enOnce),
				SetMenuButton(this.Edit, CanvasMenu.MenuEdit, CheckButton.ButtonType.enOnce),
				SetMenuButton(this.Disp, CanvasMenu.MenuDisp, CheckButton.ButtonType.enOnce),
				SetMenuButton(this.Scroll, CanvasMenu.MenuScroll, CheckButton.ButtonType.enOnce),
				SetMenuButton(this.Measure, CanvasMenu.MenuMeasure, CheckButton.ButtonType.enOnce),
				SetMenuButton(this.Copy, CanvasMenu.MenuCopy, CheckButton.ButtonType.enOnce),
				SetMenuButton(this.Shape, CanvasMenu.MenuShape, CheckButton.ButtonType.enOnce),
				SetMenuButton(this.Syncro, CanvasMenu.MenuSyncro, CheckButton.ButtonType.enOnce),
				SetMenuButton(this.Info, CanvasMenu.MenuInfo, CheckButton.ButtonType.enOnce),
				SetMenuButton(this.Lang, CanvasMenu.MenuLang, CheckButton.ButtonType.enOnce)
			};
			// The height is the tallest caption height times MenuBtnRatioH, truncated by the int
			// cast. For example, if the tallest caption were 15 and the ratio 1.5, the bar would
			// be (int)22.5 = 22 pixels high.
			this.Height = (int)(Size.Max() * GraphMenuConst.MenuBtnRatioH);

			// Only these eleven buttons get TopButton set here. The children created with AddChild
			// below are left as AddChild creates them.
			this.File.TopButton = true;
			this.Select.TopButton = true;
			this.Edit.TopButton = true;
			this.Disp.TopButton = true;
			this.Scroll.TopButton = true;
			this.Measure.TopButton = true;
			this.Copy.TopButton = true;
			this.Shape.TopButton = true;
			this.Syncro.TopButton = true;
			this.Info.TopButton = true;
			this.Lang.TopButton = true;

			#region File

			// AddChild takes a caption, a flag that is true only on separator rows, a button type,
			// and then the click, change and closed callbacks, in that order. File items are
			// one-shot buttons and take only a click callback.
			this.File.MenuOpening += OnFileOpening;
			this.File.MenuClosed += OnFileClosed;
			this.File.AddChild(CanvasMenu.MenuFileRead, false, CheckButton.ButtonType.enOnce, OnFileRead, null, null);
			// A separator row has an empty caption, the enSeparator type and no callbacks.
			// SetEnabled(MenuButton, bool) and SetCheckOn skip rows of this type.
			this.File.AddChild("", true, CheckButton.ButtonType.enSeparator, null, null, null);
			this.File.AddChild(CanvasMenu.MenuFileWrite, false, CheckButton.ButtonType.enOnce, OnFileWrite, null, null);
			this.File.AddChild("", true, CheckButton.ButtonType.enSeparator, null, null, null);
			this.File.AddChild(CanvasMenu.MenuFileClose, false, CheckButton.ButtonType.enOnce, OnFileClose, null, null);

			#endregion

			#region Select

			// The Select items are all one-shot buttons, split into three groups by two
			// separators. Their handlers pass the clicked child on as sender.
			this.Select.MenuOpening += OnSelectOpening;
			this.Select.MenuClosed += OnSelectClosed;
			this.Select.AddChild(CanvasMenu.MenuSelectAll, false, CheckButton.ButtonType.enOnce, OnSelectAll, null, null);
			this.Select.AddChild(CanvasMenu.MenuSelectMinimize, false, CheckButton.ButtonType.enOnce, OnSelectMinimize, null, null);
			this.Select.AddChild(CanvasMenu.MenuSelectRemove, false, CheckButton.ButtonType.enOnce, OnSelectRemove, null, null);
			this.Select.AddChild("", true, CheckButton.ButtonType.enSeparator, null, null, null);
			this.Select.AddChild(CanvasMenu.MenuSelectComb, false, CheckButton.ButtonType.enOnce, OnSelectComb, null, null);
			this.Select.AddChild(CanvasMenu.MenuSelectUnComb, false, CheckButton.ButtonType.enOnce, OnSelectUnComb, null, null);
			this.Select.AddChild(CanvasMenu.MenuSelectAutoCol, false, CheckButton.ButtonType.enOnce, OnSelectAutoCol, null, null);
			this.Select.AddChild("", true, CheckButton.ButtonType.enSeparator, null, null, null);
			this.Select.AddChild(CanvasMenu.MenuSelectSyncOn, false, CheckButton.ButtonType.enOnce, OnSelectSyncOn, null, null);
			this.Select.AddChild(CanvasMenu.MenuSelectSyncOff, false, CheckButton.ButtonType.enOnce, OnSelectSyncOff, null, null);

			#endregion

			#region Edit

			this.Edit.MenuOpening += OnEditOpening;
			this.Edit.MenuClosed += OnEditClosed;
			// AddChild returns the new child, which is kept here so it can hold its own submenu.
			// The Remove, Fill, Write and Copy buttons are all built the same way: an on/off check
			// button with a click callback, a closed callback and three one-shot children.
			MenuButton EditRemove = this.Edit.AddChild(CanvasMenu.MenuEditRemove, false, CheckButton.ButtonType.enCheckOnOff, OnEditRemove_Click, null, OnEditRemove_Closed);
			// The submenu opens to the right of its parent item instead of below it, as the
			// top-level lists do.
			EditRemove.Position = MenuButton.OpenPosition.enRight;
			// The submenu rows use the same height ratio as the top-level drop-downs, so their
			// rows have the same proportions.
			EditRemove.ChildRatioH = GraphMenuConst.MenuBtnRatioH;
			// Each submenu child gets both a click callback and a change callback. Each raises its
			// own pair of public events, such as ClickEditRemove1L and ChangedEditRemove1L.
			EditRemove.AddChild(CanvasMenu.MenuEditRemove1L, false, CheckButton.ButtonType.enOnce, OnEditRemove1L_Click, OnEditRemove1L_Changed, null);
			EditRemove.AddChild(CanvasMenu.MenuEditRemove1R, false, CheckButton.ButtonType.enOnce, OnEditRemove1R_Click, OnEditRemove1R_Changed, null);
			EditRemove.AddChild(CanvasMenu.MenuEditRemove12, false, CheckButton.ButtonType.enOnce, OnEditRemove12_Click, OnEditRemove12_Changed, null);
			MenuButton EditFill = this.Edit.AddChild(CanvasMenu.MenuEditFill, false, CheckButton.ButtonType.enCheckOnOff, OnEditFill_Click, null, OnEditFill_Closed);
			EditFill.Position = MenuButton.OpenPosition.enRight;
			EditFill.ChildRatioH = GraphMenuConst.MenuBtnRatioH;
			EditFill.AddChild(CanvasMenu.MenuEditFill1L, false, CheckButton.ButtonType.enOnce, OnEditFill1L_Click, OnEditFill1L_Changed, null);
			EditFill.AddChild(CanvasMenu.MenuEditFill1R, false, CheckButton.ButtonType.enOnce, OnEditFill1R_Click, OnEditFill1R_Changed, null);
			EditFill.AddChild(CanvasMenu.MenuEditFill12, false, CheckButton.ButtonType.enOnce, OnEditFill12_Click, OnEditFill12_Changed, null);
			MenuButton EditWrite = this.Edit.AddChild(CanvasMenu.MenuEditWrite, false, CheckButton.ButtonType.enCheckOnOff, OnEditWrite_Click, null, OnEditWrite_Closed);
			EditWrite.Position = MenuButton.OpenPosition.enRight;
			EditWrite.ChildRatioH = GraphMenuConst.MenuBtnRatioH;
			EditWrite.AddChild(CanvasMenu.MenuEditWrite1L, false, CheckButton.ButtonType.enOnce, OnEditWrite1L_Click, OnEditWrite1L_Changed, null);
			EditWrite.AddChild(CanvasMenu.MenuEditWrite1R, false, CheckButton.ButtonType.enOnce, OnEditWrite1R_Click, OnEditWrite1R_Changed, null);
			EditWrite.AddChild(CanvasMenu.MenuEditWrite12, false, CheckButton.ButtonType.enOnce, OnEditWrite12_Click, OnEditWrite12_Changed, null);
			MenuButton EditCopy = this.Edit.AddChild(CanvasMenu.MenuEditCopy, false, CheckButton.ButtonType.enCheckOnOff, OnEditCopy_Click, null, OnEditCopy_Closed);
			EditCopy.Position = MenuButton.OpenPosition.enRight;
			EditCopy.ChildRatioH = GraphMenuConst.MenuBtnRatioH;
			EditCopy.AddChild(CanvasMenu.MenuEditCopy1L, false, CheckButton.ButtonType.enOnce, OnEditCopy1L_Click, OnEditCopy1L_Changed, null);
			EditCopy.AddChild(CanvasMenu.MenuEditCopy1R, false, CheckButton.ButtonType.enOnce, OnEditCopy1R_Click, OnEditCopy1R_Changed, null);
			EditCopy.AddChild(CanvasMenu.MenuEditCopy12, false, CheckButton.ButtonType.enOnce, OnEditCopy12_Click, OnEditCopy12_Changed, null);
			// Origin gets no closed callback and its one child gets no change callback, so it
			// raises only ClickEditOrigin and ClickEditOrigin5.
			MenuButton EditOrigin = this.Edit.AddChild(CanvasMenu.MenuEditOrigin, false, CheckButton.ButtonType.enCheckOnOff, OnEditOrigin_Click, null, null);
			EditOrigin.Position = MenuButton.OpenPosition.enRight;
			EditOrigin.ChildRatioH = GraphMenuConst.MenuBtnRatioH;
			EditOrigin.AddChild(CanvasMenu.MenuEditOrigin5, false, CheckButton.ButtonType.enOnce, OnEditOrigin5_Click, null, null);

			#endregion

			#region Disp

			this.Disp.MenuOpening += OnDispOpening;
			this.Disp.MenuClosed += OnDispClosed;
			// The display items other than ReDraw are on/off check buttons. ReDraw is a one-shot
			// button, and its handler raises ClickDispReset.
			this.Disp.AddChild(CanvasMenu.MenuDispMarker, false, CheckButton.ButtonType.enCheckOnOff, OnDispMarker, null, null);
			this.Disp.AddChild(CanvasMenu.MenuDispCurBarV, false, CheckButton.ButtonType.enCheckOnOff, OnDispCursorV, null, null);
			this.Disp.AddChild(CanvasMenu.MenuDispCurBarH, false, CheckButton.ButtonType.enCheckOnOff, OnDispCursorH, null, null);
			this.Disp.AddChild(CanvasMenu.MenuDispHint, false, CheckButton.ButtonType.enCheckOnOff, OnDispHint, null, null);
			this.Disp.AddChild(CanvasMenu.MenuDispGrid, false, CheckButton.ButtonType.enCheckOnOff, OnDispGrid, null, null);
			this.Disp.AddChild(CanvasMenu.MenuDispReDraw, false, CheckButton.ButtonType.enOnce, OnDispReDraw, null, null);

			#endregion

			#region Scroll

			this.Scroll.MenuOpening += OnScrollOpening;
			this.Scroll.MenuClosed += OnScrollClosed;
			// The two scroll items are independent check buttons with separate handlers and
			// events.
			this.Scroll.AddChild(CanvasMenu.MenuScrollH, false, CheckButton.ButtonType.enCheckOnOff, OnScrollH, null, null);
			this.Scroll.AddChild(CanvasMenu.MenuScrollV, false, CheckButton.ButtonType.enCheckOnOff, OnScrollV, null, null);

			#endregion

			#region Measure

			this.Measure.MenuOpening += OnMesOpening;
			this.Measure.MenuClosed += OnMesClosed;
			// Two items share each handler: V1 and V2 both call OnMesBarV, and H1 and H2 both call
			// OnMesBarH. Subscribers therefore have to use the sender to tell them apart.
			this.Measure.AddChild(CanvasMenu.MenuMesBarV1, false, CheckButton.ButtonType.enCheckOnOff, OnMesBarV, null, null);
			this.Measure.AddChild(CanvasMenu.MenuMesBarV2, false, CheckButton.ButtonType.enCheckOnOff, OnMesBarV, null, null);
			this.Measure.AddChild(CanvasMenu.MenuMesBarH1, false, CheckButton.ButtonType.enCheckOnOff, OnMesBarH, null, null);
			this.Measure.AddChild(CanvasMenu.MenuMesBarH2, false, CheckButton.ButtonType.enCheckOnOff, OnMesBarH, null, null);
			this.Measure.AddChild(CanvasMenu.MenuMesNearest, false, CheckButton.ButtonType.enCheckOnOff, OnMesNearest, null, null);

			#endregion

			#region Copy

			this.Copy.MenuOpening += OnCopyOpening;
			this.Copy.MenuClosed += OnCopyClosed;
			// Copy Data and Copy Bmp are one-shot items above a separator, with Paste below it.
			this.Copy.AddChild(CanvasMenu.MenuCopyData, false, CheckButton.ButtonType.enOnce, OnCopyData, null, null);
			this.Copy.AddChild(CanvasMenu.MenuCopyBmp, false, CheckButton.ButtonType.enOnce, OnCopyBmp, null, null);
			this.Copy.AddChild("", true, CheckButton.ButtonType.enSeparator, null, null, null);
			this.Copy.AddChild(CanvasMenu.MenuCopyPaste, false, CheckButton.ButtonType.enOnce, OnCopyPaste, null, null);

			#endregion

			#region Shape

			this.Shape.MenuOpening += OnShapeOpening;
			this.Shape.MenuClosed += OnShapeClosed;
			// Shape items are all check buttons in four groups: the two fits, the rectangle memo,
			// line and circle, and the two area actions.
			this.Shape.AddChild(CanvasMenu.MenuShapeLineFit, false, CheckButton.ButtonType.enCheckOnOff, OnShapeLineFit, null, null);
			this.Shape.AddChild(CanvasMenu.MenuShapeExpFit, false, CheckButton.ButtonType.enCheckOnOff, OnShapeExpFit, null, null);
			this.Shape.AddChild("", true, CheckButton.ButtonType.enSeparator, null, null, null);
			this.Shape.AddChild(CanvasMenu.MenuShapeRectMemo, false, CheckButton.ButtonType.enCheckOnOff, OnShapeRectMemo, null, null);
			this.Shape.AddChild("", true, CheckButton.ButtonType.enSeparator, null, null, null);
			this.Shape.AddChild(CanvasMenu.MenuShapeLine, false, CheckButton.ButtonType.enCheckOnOff, OnShapeLine, null, null);
			this.Shape.AddChild(CanvasMenu.MenuShapeCircle, false, CheckButton.ButtonType.enCheckOnOff, OnShapeCircle, null, null);
			this.Shape.AddChild("", true, CheckButton.ButtonType.enSeparator, null, null, null);
			this.Shape.AddChild(CanvasMenu.MenuShapeAreaSelect, false, CheckButton.ButtonType.enCheckOnOff, OnShapeAreaSelect, null, null);
			this.Shape.AddChild(CanvasMenu.MenuShapeAreaRemove, false, CheckButton.ButtonType.enCheckOnOff, OnShapeAreaRemove, null, null);

			#endregion

			#region Syncro

			this.Syncro.MenuOpening += OnSyncroOpening;
			this.Syncro.MenuClosed += OnSyncroClosed;
			// Play, Pause and App are check buttons. Info is a one-shot button, so it fires a
			// click without a lasting check state.
			this.Syncro.AddChild(CanvasMenu.MenuSyncroPlay, false, CheckButton.ButtonType.enCheckOnOff, OnSyncroPlay, null, null);
			this.Syncro.AddChild(CanvasMenu.MenuSyncroPause, false, CheckButton.ButtonType.enCheckOnOff, OnSyncroPause, null, null);
			this.Syncro.AddChild(CanvasMenu.MenuSyncroInfo, false, CheckButton.ButtonType.enOnce, OnSyncroInfo, null, null);
			this.Syncro.AddChild("", true, CheckButton.ButtonType.enSeparator, null, null, null);
			this.Syncro.AddChild(CanvasMenu.MenuSyncroApp, false, CheckButton.ButtonType.enCheckOnOff, OnSyncroApp, null, null);

			#endregion

			#region Info

			// Info gets no child items, so its only events are its opening and closing.
			this.Info.MenuOpening += OnInfoOpening;
			this.Info.MenuClosed += OnInfoClosed;

			#endregion

			#region Language

			this.Lang.MenuOpening += OnLangOpening;
			this.Lang.MenuClosed += OnLangClosed;
			// The two language items are separate check buttons. Their handlers raise ClickLangJpn
			// or ClickLangEng with this GraphMenu as sender.
			this.Lang.AddChild(CanvasMenu.MenuLangJpn, false, CheckButton.ButtonType.enCheckOnOff, OnLangJpn, null, null);
			this.Lang.AddChild(CanvasMenu.MenuLangEng, false, CheckButton.ButtonType.enCheckOnOff, OnLangEng, null, null);

			#endregion

			#region 位置

			this.File.OneClickClose = false;
			this.Select.OneClickClose = false;
			this.Edit.OneClickClose = false;
			this.Disp.OneClickClose = false;
			this.Scroll.OneClickClose = false;
			this.Measure.OneClickClose = false;
			this.Copy.OneClickClose = false;
			this.Shape.OneClickClose = false;
			this.Syncro.OneClickClose = false;
			this.Info.OneClickClose = false;
			this.Lang.OneClickClose = false;

			// All eleven buttons dock to the left, so each keeps the width SetMenuButton gave it
			// and fills the bar's height.
			this.File.Dock = DockStyle.Left;
			this.Select.Dock = DockStyle.Left;
			this.Edit.Dock = DockStyle.Left;
			this.Disp.Dock = DockStyle.Left;
			this.Scroll.Dock = DockStyle.Left;
			this.Measure.Dock = DockStyle.Left;
			this.Copy.Dock = DockStyle.Left;
			this.Shape.Dock = DockStyle.Left;
			this.Syncro.Dock = DockStyle.Left;
			this.Info.Dock = DockStyle.Left;
			this.Lang.Dock = DockStyle.Left;

			// WinForms docks children starting from the end of the Controls collection. File is
			// added last, so it takes the left edge first, and the buttons appear as File, Select
			// and so on through Lang. Adding them in reading order would reverse the bar.
			this.Controls.Add(this.Lang);
			this.Controls.Add(this.Info);
			this.Controls.Add(this.Syncro);
			this.Controls.Add(this.Shape);
			this.Controls.Add(this.Copy);
			this.Controls.Add(this.Measure);
			this.Controls.Add(this.Scroll);
			this.Controls.Add(this.Disp);
			this.Controls.Add(this.Edit);
			this.Controls.Add(this.Select);
			this.Controls.Add(this.File);

			#endregion

			// This applies gEnabled, which starts as false. The bar is therefore disabled after
			// Initializaion unless Enabled was set to true before this call, in which case that
			// value is kept here.
			this.SetEnabled(this.gEnabled);
		}

		/// <summary>
		/// Sets the button type and submenu row ratio, then measures the caption through SetText.
		/// The width is the text width plus the font size times MenuBtnPadding, and the method
		/// returns the truncated text height. For example, a caption 40.6 wide with a font size of
		/// 9 and a padding of 2 gives (int)(40.6 + 18) = 58 for the width, and a height of 14.8
		/// returns 14.
		/// </summary>
		private int SetMenuButton(MenuButton Button, string Text, CheckButton.ButtonType Type)
		{
			Button.Type = Type;
			Button.ChildRatioH = GraphMenuConst.MenuBtnRatioH;
			Button.SetText(Text, out SizeF Size);
			Button.Width = (int)(Size.Width + (Button.Font.Size * GraphMenuConst.MenuBtnPadding));
			return (int)Size.Height;
		}

		#region IDisposabl

		/// <summary>
		/// This flag makes the body of Dispose run at most once, however many times Dispose is
		/// called.
		/// </summary>
		private bool gDisposed = false;

		/// <summary>
		/// Only the managed path, with Disposing set to true, removes and disposes the eleven
		/// buttons. When it is false, the flag is set and the base class is called. Each button is
		/// removed from Controls before it is disposed, so the Panel's own disposal, which disposes
		/// its children, no longer reaches it.
		/// </summary>
		protected override void Dispose(bool Disposing)
		{
			if (!this.gDisposed)
			{
				if (Disposing)
				{
					this.Controls.Remove(File);
					this.Controls.Remove(Select);
					this.Controls.Remove(Edit);
					this.Controls.Remove(Disp);
					this.Controls.Remove(Scroll);
					this.Controls.Remove(Measure);
					this.Controls.Remove(Copy);
					this.Controls.Remove(Shape);
					this.Controls.Remove(Syncro);
					this.Controls.Remove(Info);
					this.Controls.Remove(Lang);

					File?.Dispose();
					Select?.Dispose();
					Edit?.Dispose();
					Disp?.Dispose();
					Scroll?.Dispose();
					Measure?.Dispose();
					Copy?.Dispose();
					Shape?.Dispose();
					Syncro?.Dispose();
					Info?.Dispose();
					Lang?.Dispose();
				}
				gDisposed = true;
				// The base class is called inside the flag check, so it also runs only once for
				// this instance.
				base.Dispose(Disposing);
			}
		}

		#endregion

		#region メニューバーの有効 / 無効  

		/// <summary>
		/// This is the backing value for the Enabled property. It is also what Initializaion
		/// applies to the eleven buttons. It starts as false.
		/// </summary>
		private bool gEnabled = false;

		/// <summary>
		/// This hides Control.Enabled, so the panel itself stays enabled and only its eleven top
		/// buttons follow the value. Reading Enabled through a Control or Panel reference returns
		/// the base property, not this one.
		/// </summary>
		public new bool Enabled
		{
			get => gEnabled;
			set => SetEnabled(value);
		}

		/// <summary>
		/// Stores the value and copies it onto each top-level button. It does not touch child
		/// items; SetEnabled(MenuButton, bool) handles those. The fields exist from construction,
		/// so it can be called before Initializaion.
		/// </summary>
		private void SetEnabled(bool _Enabled)
		{
			gEnabled = _Enabled;
			this.File.Enabled = gEnabled;
			this.Select.Enabled = gEnabled;
			this.Edit.Enabled = gEnabled;
			this.Disp.Enabled = gEnabled;
			this.Scroll.Enabled = gEnabled;
			this.Measure.Enabled = gEnabled;
			this.Copy.Enabled = gEnabled;
			this.Shape.Enabled = gEnabled;
			this.Syncro.Enabled = gEnabled;
			this.Info.Enabled = gEnabled;
			this.Lang.Enabled = gEnabled;
		}

		/// <summary>
		/// 使用／未使用のチェック
		/// </summary>
		public void SetEnabled(MenuButton Button, bool _Enabled)
		{
			// With a null button it does nothing. Otherwise it sets Enabled on each direct child
			// except separator rows. The top button's own Enabled is left unchanged.
			if (Button == null)
				return;
			else
			{
				foreach (CheckButton P in Button.Child)
				{
					if (P.Type != CheckButton.ButtonType.enSeparator)
						P.Enabled = _Enabled;
				}
			}
		}

		/// <summary>
		/// Clears the check state of every non-separator direct child of each of the eleven top
		/// buttons. It reads only each button's own Child list, so it does not walk into the
		/// children of the Edit submenus.
		/// </summary>
		public void ClearCheckOn()
		{
			SetCheckOn(File, false);
			SetCheckOn(Select, false);
			SetCheckOn(Edit, false);
			SetCheckOn(Disp, false);
			SetCheckOn(Scroll, false);
			SetCheckOn(Measure, false);
			SetCheckOn(Copy, false);
			SetCheckOn(Shape, false);
			SetCheckOn(Syncro, false);
			SetCheckOn(Info, false);
			SetCheckOn(Lang, false);
		}

		/// <summary>
		/// チェック ON/OFF
		/// </summary>
		private void SetCheckOn(MenuButton Button, bool _Enabled)
		{
			// A null button is ignored. Otherwise the loop below sets CheckOn on each direct child
			// except separators.
			if (Button == null)
				return;
			else
			{
				foreach (CheckButton P in Button.Child)
				{
					if (P.Type != CheckButton.ButtonType.enSeparator)
						P.CheckOn = _Enabled;
				}
			}
		}

		#endregion

		#region メニューバーの使用停止

		/// <summary>
		/// Offers the text to each of the eleven top buttons. Every button whose Text matches is
		/// taken off the bar and disposed, so several buttons are removed if several captions
		/// match.
		/// </summary>
		public void Remove(string MenuText)
		{
			Remove(File, MenuText);
			Remove(Select, MenuText);
			Remove(Edit, MenuText);
			Remove(Disp, MenuText);
			Remove(Scroll, MenuText);
			Remove(Measure, MenuText);
			Remove(Copy, MenuText);
			Remove(Shape, MenuText);
			Remove(Syncro, MenuText);
			Remove(Info, MenuText);
			Remove(Lang, MenuText);
		}

		public void Remove(MenuButton Menu, string MenuText)
		{
			// The comparison uses string ==, which is an ordinal, case-sensitive match. A button
			// is removed only if its Text equals MenuText exactly.
			if (Menu.Text == MenuText)
			{
				// The button is removed from Controls before it is disposed, so the panel stops
				// laying it out. The public field still refers to the disposed instance
				// afterwards.
				this.Controls.Remove(Menu);
				Menu.Dispose();
			}
		}

		#endregion

		#region ファイルメニュー

		private void OnFileOpening(object sender, EventArgs e)
		{
			// Opening and Closed handlers raise their event with this GraphMenu as sender and a
			// new EventArgs. The original sender and event args are dropped.
			ClickFileOpening?.Invoke(this, new EventArgs());
		}

		private void OnFileClosed(object sender, EventArgs e)
		{
			ClickFileClosed?.Invoke(this, new EventArgs());
		}

		private void OnFileRead(object sender, EventArgs e)
		{
			// File item handlers pass on the child button that fired as sender. The original event
			// args are replaced with a new EventArgs.
			ClickFileRead?.Invoke(sender, new EventArgs());
		}

		private void OnFileWrite(object sender, EventArgs e)
		{
			ClickFileWrite?.Invoke(sender, new EventArgs());
		}

		private void OnFileClose(object sender, EventArgs e)
		{
			ClickFileClose?.Invoke(sender, new EventArgs());
		}

		#endregion

		#region 選択メニュー

		private void OnSelectOpening(object sender, EventArgs e)
		{
			// This is raised when the Select drop-down opens, with this panel as sender.
			ClickSelectOpening?.Invoke(this, new EventArgs());
		}

		private void OnSelectClosed(object sender, EventArgs e)
		{
			ClickSelectClosed?.Invoke(this, new EventArgs());
		}

		private void OnSelectAll(object sender, EventArgs e)
		{
			// The Select item handlers, from this one through SyncOff, each pass on the clicked
			// child as sender. Each raises only its own event.
			ClickSelectAll?.Invoke(sender, new EventArgs());
		}

		/// <summary>
		/// 選択範囲の最小化
		/// </summary>
		private void OnSelectMinimize(object sender, EventArgs e)
		{
			ClickSelectMinimize?.Invoke(sender, new EventArgs());
		}

		/// <summary>
		/// 色ごとに削除
		/// </summary>
		private void OnSelectRemove(object sender, EventArgs e)
		{
			ClickSelectRemove?.Invoke(sender, new EventArgs());
		}

		/// <summary>
		/// 最後にコンバインされた系列だけを選択する。<br/>
		/// 既存の選択は解除する
		/// </summary>
		private void OnSelectComb(object sender, EventArgs e)
		{
			ClickSelectComb?.Invoke(sender, new EventArgs());
		}

		private void OnSelectUnComb(object sender, EventArgs e)
		{
			ClickSelectUnComb?.Invoke(sender, new EventArgs());
		}

		private void OnSelectAutoCol(object sender, EventArgs e)
		{
			ClickSelectAutoCol?.Invoke(sender, new EventArgs());
		}

		private void OnSelectSyncOn(object sender, EventArgs e)
		{
			ClickSelectSyncOn?.Invoke(sender, new EventArgs());
		}

		private void OnSelectSyncOff(object sender, EventArgs e)
		{
			ClickSelectSyncOff?.Invoke(sender, new EventArgs());
		}

		#endregion

		#region 編集メニュー

		private void OnEditOpening(object sender, EventArgs e)
		{
			// This is raised when the Edit drop-down opens. The submenus raise their own Click and
			// Closed events separately.
			ClickEditOpening?.Invoke(this, new EventArgs());
		}

		private void OnEditClosed(object sender, EventArgs e)
		{
			ClickEditClosed?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲内のデータを削除する
		/// </summary>
		private void OnEditRemove_Click(object sender, EventArgs e)
		{
			// Every Edit handler raises its event with this GraphMenu as sender instead of the
			// button that fired. Subscribers can tell the source only from which event was raised.
			ClickEditRemove?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲内のデータを削除する
		/// </summary>
		private void OnEditRemove_Closed(object sender, EventArgs e)
		{
			// This runs from the closed callback registered on the Remove submenu button, so it
			// marks that submenu closing, not a click.
			ClosedEditRemove?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲の左側データを削除する
		/// </summary>
		private void OnEditRemove1L_Click(object sender, EventArgs e)
		{
			ClickEditRemove1L?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// スライダーを変更する
		/// </summary>
		private void OnEditRemove1L_Changed(object sender, EventArgs e)
		{
			// This runs from the change callback given to the Remove 1L child. The other Changed
			// handlers below follow the same pattern for their own child.
			ChangedEditRemove1L?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲の右側データを削除する
		/// </summary>
		private void OnEditRemove1R_Click(object sender, EventArgs e)
		{
			ClickEditRemove1R?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// スライダーを変更する
		/// </summary>
		private void OnEditRemove1R_Changed(object sender, EventArgs e)
		{
			ChangedEditRemove1R?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲の左右データを削除する
		/// </summary>
		private void OnEditRemove12_Click(object sender, EventArgs e)
		{
			ClickEditRemove12?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// スライダーを変更する
		/// </summary>
		private void OnEditRemove12_Changed(object sender, EventArgs e)
		{
			ChangedEditRemove12?.Invoke(this, new EventArgs());
		}


		/// <summary>
		/// 選択範囲を設定値で塗りつぶす
		/// </summary>
		private void OnEditFill_Click(object sender, EventArgs e)
		{
			// The Fill submenu button is wired like Remove: a click callback, a closed callback
			// and three children with their own callbacks.
			ClickEditFill?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲を設定値で塗りつぶす
		/// </summary>
		private void OnEditFill_Closed(object sender, EventArgs e)
		{
			ClosedEditFill?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲の左側入力した値で塗りつぶす
		/// </summary>
		private void OnEditFill1L_Click(object sender, EventArgs e)
		{
			ClickEditFill1L?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// スライダーを変更する
		/// </summary>
		private void OnEditFill1L_Changed(object sender, EventArgs e)
		{
			ChangedEditFill1L?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲の右側入力した値で塗りつぶす
		/// </summary>
		private void OnEditFill1R_Click(object sender, EventArgs e)
		{
			ClickEditFill1R?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// スライダーを変更する
		/// </summary>
		private void OnEditFill1R_Changed(object sender, EventArgs e)
		{
			ChangedEditFill1R?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲の左右入力した値で塗りつぶす
		/// </summary>
		private void OnEditFill12_Click(object sender, EventArgs e)
		{
			ClickEditFill12?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// スライダーを変更する
		/// </summary>
		private void OnEditFill12_Changed(object sender, EventArgs e)
		{
			ChangedEditFill12?.Invoke(this, new EventArgs());
		}


		/// <summary>
		/// 選択範囲の書き込み
		/// </summary>
		private void OnEditWrite_Click(object sender, EventArgs e)
		{
			// The Write submenu button raises ClickEditWrite on click and ClosedEditWrite when its
			// submenu closes.
			ClickEditWrite?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲の書き込み
		/// </summary>
		private void OnEditWrite_Closed(object sender, EventArgs e)
		{
			ClosedEditWrite?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲の左側を新規作成
		/// </summary>
		private void OnEditWrite1L_Click(object sender, EventArgs e)
		{
			ClickEditWrite1L?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// スライダーを変更する
		/// </summary>
		private void OnEditWrite1L_Changed(object sender, EventArgs e)
		{
			ChangedEditWrite1L?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲の右側を新規作成
		/// </summary>
		private void OnEditWrite1R_Click(object sender, EventArgs e)
		{
			ClickEditWrite1R?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// スライダーを変更する
		/// </summary>
		private void OnEditWrite1R_Changed(object sender, EventArgs e)
		{
			ChangedEditWrite1R?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲の左右を新規作成
		/// </summary>
		private void OnEditWrite12_Click(object sender, EventArgs e)
		{
			ClickEditWrite12?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// スライダーを変更する
		/// </summary>
		private void OnEditWrite12_Changed(object sender, EventArgs e)
		{
			ChangedEditWrite12?.Invoke(this, new EventArgs());
		}


		/// <summary>
		/// 選択範囲の複写
		/// </summary>
		private void OnEditCopy_Click(object sender, EventArgs e)
		{
			// The Copy submenu button follows the same Click and Closed pattern as Remove, Fill
			// and Write.
			ClickEditCopy?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲の複写
		/// </summary>
		private void OnEditCopy_Closed(object sender, EventArgs e)
		{
			ClosedEditCopy?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲の左側を複写
		/// </summary>
		private void OnEditCopy1L_Click(object sender, EventArgs e)
		{
			ClickEditCopy1L?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// スライダーを変更する
		/// </summary>
		private void OnEditCopy1L_Changed(object sender, EventArgs e)
		{
			ChangedEditCopy1L?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲の右側を複写
		/// </summary>
		private void OnEditCopy1R_Click(object sender, EventArgs e)
		{
			ClickEditCopy1R?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// スライダーを変更する
		/// </summary>
		private void OnEditCopy1R_Changed(object sender, EventArgs e)
		{
			ChangedEditCopy1R?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲の左右を複写
		/// </summary>
		private void OnEditCopy12_Click(object sender, EventArgs e)
		{
			ClickEditCopy12?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// スライダーを変更する
		/// </summary>
		private void OnEditCopy12_Changed(object sender, EventArgs e)
		{
			// The event raised here is spelled ChangednEditCopy12, unlike the other Changed
			// events.
			ChangednEditCopy12?.Invoke(this, new EventArgs());
		}


		/// <summary>
		/// 原点設定
		/// </summary>
		private void OnEditOrigin_Click(object sender, EventArgs e)
		{
			// This is raised by the Origin submenu button itself. It has no closed counterpart
			// because no closed callback was given to it.
			ClickEditOrigin?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// Y軸の原点を常に０にする
		/// </summary>
		private void OnEditOrigin5_Click(object sender, EventArgs e)
		{
			// This is raised only by the single child under Origin.
			ClickEditOrigin5?.Invoke(this, new EventArgs());
		}

		#endregion

		#region 表示メニュー

		private void OnDispOpening(object sender, EventArgs e)
		{
			// This is raised when the Display drop-down opens, with this panel as sender.
			ClickDispOpening?.Invoke(this, new EventArgs());
		}

		private void OnDispClosed(object sender, EventArgs e)
		{
			ClickDispClosed?.Invoke(this, new EventArgs());
		}

		private void OnDispMarker(object sender, EventArgs e)
		{
			// The Display item handlers pass on the clicked check button as sender, so subscribers
			// can read its state from it.
			ClickDispMarker?.Invoke(sender, new EventArgs());
		}

		private void OnDispCursorV(object sender, EventArgs e)
		{
			ClickDispCursorV?.Invoke(sender, new EventArgs());
		}

		private void OnDispCursorH(object sender, EventArgs e)
		{
			ClickDispCursorH?.Invoke(sender, new EventArgs());
		}

		private void OnDispHint(object sender, EventArgs e)
		{
			ClickDispHint?.Invoke(sender, new EventArgs());
		}

		private void OnDispGrid(object sender, EventArgs e)
		{
			ClickDispGrid?.Invoke(sender, new EventArgs());
		}

		private void OnDispReDraw(object sender, EventArgs e)
		{
			// This is the ReDraw item's handler, but the event it raises is named ClickDispReset.
			ClickDispReset?.Invoke(sender, new EventArgs());
		}

		#endregion

		#region スクロールメニュー

		private void OnScrollOpening(object sender, EventArgs e)
		{
			// This is raised when the Scroll drop-down opens, with this panel as sender.
			ClickScrollOpening?.Invoke(this, new EventArgs());
		}

		private void OnScrollClosed(object sender, EventArgs e)
		{
			ClickScrollClosed?.Invoke(this, new EventArgs());
		}

		private void OnScrollH(object sender, EventArgs e)
		{
			// The clicked horizontal-scroll check button is passed on as sender.
			ClickScrollH?.Invoke(sender, new EventArgs());
		}

		private void OnScrollV(object sender, EventArgs e)
		{
			ClickScrollV?.Invoke(sender, new EventArgs());
		}

		#endregion

		#region 計測メニュー

		private void OnMesOpening(object sender, EventArgs e)
		{
			// This is raised when the Measure drop-down opens, with this panel as sender.
			ClickMesOpening?.Invoke(this, new EventArgs());
		}

		private void OnMesClosed(object sender, EventArgs e)
		{
			ClickMesClosed?.Invoke(this, new EventArgs());
		}

		private void OnMesBarV(object sender, EventArgs e)
		{
			// Both the V1 and V2 items call this handler. The sender, the clicked child, is the
			// only thing that tells them apart.
			ClickMesBarV?.Invoke(sender, new EventArgs());
		}

		private void OnMesBarH(object sender, EventArgs e)
		{
			// Both the H1 and H2 items call this handler, and it passes the clicked child on as
			// sender.
			ClickMesBarH?.Invoke(sender, new EventArgs());
		}

		private void OnMesNearest(object sender, EventArgs e)
		{
			// The Nearest check item gets its own handler and passes itself on as sender.
			ClickMesNearest?.Invoke(sender, new EventArgs());
		}

		#endregion

		#region 複写メニュー

		private void OnCopyOpening(object sender, EventArgs e)
		{
			// This is raised when the Copy drop-down opens, with this panel as sender.
			ClickCopyOpening?.Invoke(this, new EventArgs());
		}

		private void OnCopyClosed(object sender, EventArgs e)
		{
			ClickCopyClosed?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// 選択範囲内のデータをコピー
		/// </summary>
		private void OnCopyData(object sender, EventArgs e)
		{
			// The Copy item handlers pass on the clicked one-shot button as sender.
			ClickCopyData?.Invoke(sender, new EventArgs());
		}

		/// <summary>
		/// DupImageGraph
		/// </summary>
		private void OnCopyBmp(object sender, EventArgs e)
		{
			ClickCopyBmp?.Invoke(sender, new EventArgs());
		}

		/// <summary>
		/// Paste
		/// </summary>
		private void OnCopyPaste(object sender, EventArgs e)
		{
			ClickCopyPaste?.Invoke(sender, new EventArgs());
		}

		#endregion

		#region 図形メニュー

		private void OnShapeOpening(object sender, EventArgs e)
		{
			// This is raised when the Shape drop-down opens, with this panel as sender.
			ClickShapeOpening?.Invoke(this, new EventArgs());
		}

		private void OnShapeClosed(object sender, EventArgs e)
		{
			ClickShapeClosed?.Invoke(this, new EventArgs());
		}

		private void OnShapeLineFit(object sender, EventArgs e)
		{
			// The Shape item handlers, from this one through AreaRemove, each pass on their own
			// check button as sender.
			ClickShapeLineFit?.Invoke(sender, new EventArgs());
		}

		private void OnShapeExpFit(object sender, EventArgs e)
		{
			ClickShapeExpFit?.Invoke(sender, new EventArgs());
		}

		private void OnShapeRectMemo(object sender, EventArgs e)
		{
			ClickShapeRectMemo?.Invoke(sender, new EventArgs());
		}

		private void OnShapeLine(object sender, EventArgs e)
		{
			ClickShapeLine?.Invoke(sender, new EventArgs());
		}

		private void OnShapeCircle(object sender, EventArgs e)
		{
			ClickShapeCircle?.Invoke(sender, new EventArgs());
		}

		private void OnShapeAreaSelect(object sender, EventArgs e)
		{
			ClickShapeAreaSelect?.Invoke(sender, new EventArgs());
		}

		private void OnShapeAreaRemove(object sender, EventArgs e)
		{
			ClickShapeAreaRemove?.Invoke(sender, new EventArgs());
		}

		#endregion

		#region ポータルメニュー

		private void OnSyncroOpening(object sender, EventArgs e)
		{
			// This is raised when the Syncro drop-down opens, with this panel as sender.
			ClickSyncroOpening?.Invoke(this, new EventArgs());
		}

		private void OnSyncroClosed(object sender, EventArgs e)
		{
			ClickSyncroClosed?.Invoke(this, new EventArgs());
		}

		private void OnSyncroPlay(object sender, EventArgs e)
		{
			// The Syncro item handlers pass on the clicked child, either a check button or the
			// one-shot Info item, as sender.
			ClickSyncroPlay?.Invoke(sender, new EventArgs());
		}

		private void OnSyncroPause(object sender, EventArgs e)
		{
			ClickSyncroPause?.Invoke(sender, new EventArgs());
		}

		private void OnSyncroInfo(object sender, EventArgs e)
		{
			ClickSyncroInfo?.Invoke(sender, new EventArgs());
		}

		private void OnSyncroApp(object sender, EventArgs e)
		{
			ClickSyncroApp?.Invoke(sender, new EventArgs());
		}

		#endregion

		#region Infoメニュー

		private void OnInfoOpening(object sender, EventArgs e)
		{
			// Info has no items, so this Opening event and its Closed counterpart are its only
			// events.
			ClickInfoOpening?.Invoke(this, new EventArgs());
		}

		private void OnInfoClosed(object sender, EventArgs e)
		{
			ClickInfoClosed?.Invoke(this, new EventArgs());
		}

		#endregion

		#region 言語Info

		private void OnLangOpening(object sender, EventArgs e)
		{
			// This is raised when the Language drop-down opens, with this panel as sender.
			ClickLangOpening?.Invoke(this, new EventArgs());
		}

		private void OnLangClosed(object sender, EventArgs e)
		{
			ClickLangClosed?.Invoke(this, new EventArgs());
		}

		private void OnLangJpn(object sender, EventArgs e)
		{
			// Unlike the other simple menus, the language handlers pass this GraphMenu as sender,
			// not the clicked check button.
			ClickLangJpn?.Invoke(this, new EventArgs());
		}

		private void OnLangEng(object sender, EventArgs e)
		{
			ClickLangEng?.Invoke(this, new EventArgs());
		}

		#endregion
	}
}
