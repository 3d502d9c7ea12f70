/*
 * Shows a context menu with a single Copy item; each opening clears its check and enables it, and
 * clicking it raises ClickCopy with an empty EventArgs.
 */
using System;
using System.Windows.Forms;


namespace BradeRo
{
	public class Utility_ToolMenu : ContextMenuStrip
	{
		/// <summary>
		/// Not read inside this class; as a public field it can be set by the code that shows the
		/// menu.
		/// </summary>
		public int ToolId = 0;

		private readonly ToolStripMenuEx gCopy;

		public event EventHandler ClickCopy;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Utility_ToolMenu()
		{
			Opening += OnOpening;

			// コピーメニュー
			gCopy = new ToolStripMenuEx();
			gCopy.Set("Copy", ToolContextMenu.Copy, 0, false, OnCopy_Click);

			Items.Add(gCopy);
		}

		/// <summary>
		/// メニュー表示
		/// </summary>
		private void OnOpening(object sender, EventArgs e)
		{
			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].GetType() == typeof(ToolStripMenuEx))
				{
					((ToolStripMenuEx)Items[i]).Checked = false;
					((ToolStripMenuEx)Items[i]).Enabled = true;
					((ToolStripMenuEx)Items[i]).SetChecked(false);
					((ToolStripMenuEx)Items[i]).SetEnabled(true);
				}
			}
		}

		/// <summary>
		/// クリック(コピー)
		/// </summary>
		private void OnCopy_Click(object sender, EventArgs e)
		{
			ToolStripMenuEx menu = (ToolStripMenuEx)sender;
			ClickCopy?.Invoke(this, new EventArgs());
		}
	}
}
