/*
 * Fills a three-column list view (name, message count, state) from a FolderList. Each row's Tag
 * holds its Folder, so removeSelected can map selected rows back to list entries. The view never
 * changes a list on its own; removeSelected removes from the list passed in and then redraws from
 * that list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _veltavo.org.messaging;
using renraVia.org.calleLio.settings;

namespace renraVia.org.calleLio.UI
{
	/// <summary>
	/// Lists the folders of a FolderList with their message count; folders the session no longer
	/// finds are marked as not found.
	/// </summary>
	public class UIFolderList : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ListView lvFolders;
		private System.Windows.Forms.ColumnHeader chFolder;
		private System.Windows.Forms.ColumnHeader chCount;
		private System.Windows.Forms.ColumnHeader chState;

		public UIFolderList()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Shows the folders of list and selects the row at index, if there is one.
		/// </summary>
		public void updateFolderList(FolderList list, int index)
		{
			lvFolders.BeginUpdate();
			lvFolders.Items.Clear();
			foreach (Folder f in list.GetFolders())
			{
				bool ghost = f is GhostFolder;
				// A folder that is not found has priority over default; a ghost row also shows an
				// empty count.
				string state = ghost ? "not found" : (f.Equals(list.Default) ? "default" : "active");
				ListViewItem item = new ListViewItem(new string[] { f.FullName, ghost ? "" : "" + f.Count, state });
				item.Tag = f;
				lvFolders.Items.Add(item);
			}
			// Example: an empty list with index 0 selects nothing.
			if (index >= 0 && index < lvFolders.Items.Count)
				lvFolders.Items[index].Selected = true;
			lvFolders.EndUpdate();
		}

		public void removeSelected(FolderList list)
		{
			// Only the FolderList changes inside the loop; the view is rebuilt afterwards, with
			// row 0 selected.
			foreach (ListViewItem item in lvFolders.SelectedItems)
			{
				list.removeFolder((Folder)item.Tag);
			}
			updateFolderList(list, 0);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.lvFolders = new System.Windows.Forms.ListView();
			this.chFolder = new System.Windows.Forms.ColumnHeader();
			this.chCount = new System.Windows.Forms.ColumnHeader();
			this.chState = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// lvFolders
			// 
			this.lvFolders.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.chFolder, this.chCount, this.chState });
			this.lvFolders.BackColor = System.Drawing.SystemColors.Window;
			this.lvFolders.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvFolders.ForeColor = System.Drawing.SystemColors.WindowText;
			this.lvFolders.FullRowSelect = true;
			this.lvFolders.HideSelection = false;
			this.lvFolders.Name = "lvFolders";
			this.lvFolders.View = System.Windows.Forms.View.Details;
			// 
			// chFolder
			// 
			this.chFolder.Text = "Folder";
			this.chFolder.Width = 400;
			// 
			// chCount
			// 
			this.chCount.Text = "Messages";
			this.chCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.chCount.Width = 80;
			// 
			// chState
			// 
			this.chState.Text = "State";
			this.chState.Width = 100;
			// 
			// UIFolderList
			// 
			this.Controls.Add(this.lvFolders);
			this.Name = "UIFolderList";
			this.Size = new System.Drawing.Size(624, 136);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
