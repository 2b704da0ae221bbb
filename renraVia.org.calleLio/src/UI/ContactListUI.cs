/*
 * A WinForms user control that shows the entries of a contactList in a sorted list box and lets
 * the user add, edit, delete and resync them. Each button handler calls the matching contactList
 * method and then refresh, which rebuilds the list box from _list. update must therefore be called
 * with a list before refresh or any button is used. The selected entry is mirrored into the
 * read-only text box, and lbCurrent shows the entry count.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using _veltavo.org.util;
using renraVia.org.JMController;
using renraVia.org.JMController.blockList;
namespace renraVia.org.calleLio.UI {
	/// <summary>
	/// User control to maintain the addresses of a contactList.
	/// </summary>
	public class ContactListUI : System.Windows.Forms.UserControl {
		private System.Windows.Forms.Button buAdd;
		private System.Windows.Forms.Button buEdit;
		private System.Windows.Forms.Button buDelete;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Button buSync;
		///<summary>
		/// Required designer variable
		///</summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label lbCurrent;
		private System.Windows.Forms.TextBox txCurrent;
		private ToolTip toolTip1;
		/// <summary>
		/// Set only by update; refresh and every handler dereference it without a null check.
		/// </summary>
		private contactList _list;
		
		public ContactListUI () {
			// Required for designer support.
			InitializeComponent ();
			// Ends the list box 32 pixels left of the Add button; with the designer values, 384 -
			// 32 - 16 = 336.
			listBox1.Width = buAdd.Left - 32 - listBox1.Left;
			// Fits the label to the group box less a 100 pixel margin, 488 - 100 = 388 with the
			// designer size.
			lbCurrent.Width = groupBox1.Width - 100;
			label5.Width = groupBox1.Width - 100;
			txCurrent.Width = groupBox1.Width - 100;
		}

		#region update
		/// <summary>
		/// Sets the contactList to display and refreshes the view
		/// </summary>
		/// <param name="list">the contactList to display</param>
		public void update( contactList list ) {
			_list = list;
			refresh();
		}

		/// <summary>
		/// Refresh it self using the available _list.
		/// </summary>
		public void refresh() {
			listBox1.Items.Clear();
			// The array is sized by _list.Count, so Count must match the number of items getItems
			// yields for CopyTo to fill it.
			string[] items = new string[ _list.Count ];
			_list.getItems().CopyTo( items, 0 );
			listBox1.Items.AddRange( items );
			// Read after AddRange, so it shows the number of entries now listed.
			lbCurrent.Text = "Adress :" + listBox1.Items.Count;
			if( listBox1.SelectedItem != null ) {
				txCurrent.Text = listBox1.SelectedItem.ToString();
			}
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if( components != null ) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.buAdd = new System.Windows.Forms.Button();
			this.buEdit = new System.Windows.Forms.Button();
			this.buDelete = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.txCurrent = new System.Windows.Forms.TextBox();
			this.lbCurrent = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.buSync = new System.Windows.Forms.Button();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buAdd
			// 
			this.buAdd.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.buAdd.ForeColor = System.Drawing.SystemColors.ControlText;
			this.buAdd.Location = new System.Drawing.Point(384, 73);
			this.buAdd.Name = "buAdd";
			this.buAdd.TabIndex = 0;
			this.buAdd.Text = "Add";
			this.toolTip1.SetToolTip(this.buAdd, "Add new Adress");
			this.buAdd.Click += new System.EventHandler(this.buAdd_Click);
			// 
			// buEdit
			// 
			this.buEdit.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.buEdit.ForeColor = System.Drawing.SystemColors.ControlText;
			this.buEdit.Location = new System.Drawing.Point(384, 137);
			this.buEdit.Name = "buEdit";
			this.buEdit.TabIndex = 1;
			this.buEdit.Text = "Edit";
			this.toolTip1.SetToolTip(this.buEdit, "Edit Adress");
			this.buEdit.Click += new System.EventHandler(this.buEdit_Click);
			// 
			// buDelete
			// 
			this.buDelete.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.buDelete.ForeColor = System.Drawing.SystemColors.ControlText;
			this.buDelete.Location = new System.Drawing.Point(384, 105);
			this.buDelete.Name = "buDelete";
			this.buDelete.TabIndex = 2;
			this.buDelete.Text = "Delete";
			this.toolTip1.SetToolTip(this.buDelete, "Delete Adress");
			this.buDelete.Click += new System.EventHandler(this.buDelete_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.groupBox1.Controls.Add(this.txCurrent);
			this.groupBox1.Controls.Add(this.lbCurrent);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.buSync);
			this.groupBox1.Controls.Add(this.listBox1);
			this.groupBox1.Controls.Add(this.buDelete);
			this.groupBox1.Controls.Add(this.buEdit);
			this.groupBox1.Controls.Add(this.buAdd);
			this.groupBox1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(70)), ((System.Byte)(213)));
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(488, 328);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Adresses";
			// 
			// txCurrent
			// 
			this.txCurrent.ForeColor = System.Drawing.SystemColors.ControlText;
			this.txCurrent.Location = new System.Drawing.Point(16, 296);
			this.txCurrent.Name = "txCurrent";
			this.txCurrent.ReadOnly = true;
			this.txCurrent.Size = new System.Drawing.Size(456, 21);
			this.txCurrent.TabIndex = 11;
			this.txCurrent.Text = "";
			this.txCurrent.TextChanged += new System.EventHandler(this.txCurrent_TextChanged);
			// 
			// lbCurrent
			// 
			this.lbCurrent.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lbCurrent.Location = new System.Drawing.Point(16, 272);
			this.lbCurrent.Name = "lbCurrent";
			this.lbCurrent.Size = new System.Drawing.Size(272, 16);
			this.lbCurrent.TabIndex = 10;
			this.lbCurrent.Text = "Current :";
			// 
			// label5
			// 
			this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label5.Location = new System.Drawing.Point(16, 32);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(440, 16);
			this.label5.TabIndex = 9;
			this.label5.Text = "Add, Delete and Edit Adresses";
			// 
			// buSync
			// 
			this.buSync.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.buSync.ForeColor = System.Drawing.SystemColors.ControlText;
			this.buSync.Location = new System.Drawing.Point(384, 217);
			this.buSync.Name = "buSync";
			this.buSync.TabIndex = 4;
			this.buSync.Text = "Resync";
			this.toolTip1.SetToolTip(this.buSync, "Update the List with current entries in Outlook");
			this.buSync.Click += new System.EventHandler(this.buSync_Click);
			// 
			// listBox1
			// 
			this.listBox1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.listBox1.Location = new System.Drawing.Point(16, 64);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(352, 186);
			this.listBox1.Sorted = true;
			this.listBox1.TabIndex = 3;
			this.listBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBox1_KeyDown);
			this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
			// 
			// ContactListUI
			// 
			this.Controls.Add(this.groupBox1);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "ContactListUI";
			this.Size = new System.Drawing.Size(496, 328);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Event Methods
		/// <summary>
		/// Add Contact
		/// </summary>
		private void buAdd_Click(object sender, System.EventArgs e) {
			InputBoxResult result = InputBox.Show( "Adress", "Add a new Adress", "", new  InputBoxValidatingHandler( inputBox_Validating ) );
			if( result.OK ) {
				_list.AddContact( result.Text );
				refresh();
			}
			// Runs whether or not the dialog was confirmed, so after a successful add the new
			// entry is selected in the rebuilt list.
			listBox1.SelectedItem = result.Text;
		}

		/// <summary>
		/// Validation Method when adding or editing ne Contacts
		/// </summary>
		private void inputBox_Validating( object sender, InputBoxValidatingArgs e ) {
			// Trimming makes surrounding spaces not count: "  ab " has length 2 and is rejected
			// with the message.
			if( e.Text.Trim().Length < 3 ) {
				e.Cancel = true;
				e.Message = "An Adress must have at least 3 characters!";
			}
		}

		/// <summary>
		/// Selected Index changed
		/// </summary>
		private void listBox1_SelectedIndexChanged( object sender, System.EventArgs e ) {
			if( listBox1.SelectedItem != null ) {
				txCurrent.Text = listBox1.SelectedItem.ToString();
			} else {
				txCurrent.Text = "";
			}
		}

		/// <summary>
		/// Delete Contact
		/// </summary>
		private void buDelete_Click( object sender, System.EventArgs e ) {
			// Captured before refresh rebuilds the list, so the old position can be restored
			// afterwards.
			int index = listBox1.SelectedIndex;
			if( index > -1 ) {
				_list.DeleteContact( listBox1.SelectedItem.ToString() );
				refresh();
				if( listBox1.Items.Count > 0 ) {
					// Keeps the selection at the same position, or on the last entry when the last
					// was deleted: deleting index 4 of 5 leaves 4 entries, so index 3 is selected.
					listBox1.SelectedIndex = Math.Min( index, listBox1.Items.Count - 1 );
				}
			}
		}

		/// <summary>
		/// Edit Contact
		/// </summary>
		private void buEdit_Click( object sender, System.EventArgs e ) {
			if( listBox1.SelectedItem == null ) {
				return;
			}
			InputBoxResult result = InputBox.Show( "Adress", "Edit Adress", listBox1.SelectedItem.ToString(), new  InputBoxValidatingHandler( inputBox_Validating ) );
			if( result.OK ) {
				// The old text still comes from the current selection because refresh has not yet
				// run.
				_list.EditContact( listBox1.SelectedItem.ToString(),result.Text );
				refresh();
			}
			listBox1.SelectedItem = result.Text;
		}
		
		private void txCurrent_TextChanged(object sender, System.EventArgs e) {
			
		}

		private void buSync_Click(object sender, System.EventArgs e) {
			this.Cursor = Cursors.WaitCursor;
			// The returned count of added entries is shown in the text box after the list is
			// rebuilt.
			int added = _list.updateItemsUsingProvider();
			refresh();
			txCurrent.Text = "Added " + added + " new Adresses";
			this.Cursor = Cursors.Default;	
		}

		private void listBox1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			if( e.KeyCode == Keys.Delete ) {
				// The Delete key reuses the button handler, passing the key event arguments as
				// plain EventArgs.
				buDelete_Click( sender, e );
			}
		}
		#endregion
	}
}
