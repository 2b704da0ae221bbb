// Stand-in for the mail client's windows (Microsoft.Office.Interop.Outlook Explorer and the item
// and folder-choice windows): a plain Windows Forms window with the "Menu Bar" and "Standard"
// command bars, the store's folder tree and the current folder's mail list.
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Outlook
{
	public delegate void ExplorerEvents_10_BeforeFolderSwitchEventHandler( object NewFolder, ref bool Cancel );

	/// <summary>
	/// This is a Windows Forms window in this stub, whereas the Office Explorer is a COM interface
	/// onto the client's own window.
	/// </summary>
	public class Explorer : Form
	{
		private NameSpace _session;
		private Core.CommandBars _bars;
		private TreeView _tree = new TreeView();
		private ListView _list = new ListView();
		private MAPIFolder _current;
		private ArrayList _selection = new ArrayList();
		private string _listed;
		private bool _switching;

		public event ExplorerEvents_10_BeforeFolderSwitchEventHandler BeforeFolderSwitch;

		internal Explorer( NameSpace session )
		{
			_session = session;
			Text = NameSpace.StoreName + " - Mail";
			Size = new Size( 900, 560 );
			MenuStrip menu = new MenuStrip();
			ToolStrip standard = new ToolStrip();
			Core.CommandBar menuBar = new Core.CommandBar( "Menu Bar", menu );
			// Only these two bars exist here, so asking for any other bar name throws, unlike the
			// client, which has many more.
			_bars = new Core.CommandBars( menuBar, new Core.CommandBar( "Standard", standard ) );
			// The popups keep the client's control ids, by which add-ins find them.
			string[] popups = { "&File", "&Edit", "&View", "&Tools", "&Actions", "&Help" };
			int[] ids = { 30002, 30003, 30004, 30007, 30131, 30010 };
			for ( int i = 0; i < popups.Length; i++ )
			{
				ToolStripMenuItem item = new ToolStripMenuItem( popups[i] );
				menuBar.Controls.add( new Core.CommandBarPopup( item, ids[i] ), true );
			}
			ToolStripMenuItem exit = new ToolStripMenuItem( "E&xit" );
			exit.Click += delegate { Close(); };
			( (Core.CommandBarPopup) menuBar.Controls[1] ).Controls.add( new Core.CommandBarButton( exit, 752 ), true );

			_tree.Dock = DockStyle.Left;
			_tree.Width = 200;
			_tree.HideSelection = false;
			// The tree is read once, so folders added to the store later never appear, unlike the
			// client's folder pane.
			_tree.Nodes.Add( folderNode( _session.Folders[1] ) );
			_tree.ExpandAll();
			_tree.BeforeSelect += new TreeViewCancelEventHandler( tree_BeforeSelect );
			_list.Dock = DockStyle.Fill;
			_list.View = View.Details;
			_list.FullRowSelect = true;
			_list.HideSelection = false;
			_list.Columns.Add( "From", 200, HorizontalAlignment.Left );
			_list.Columns.Add( "Subject", 320, HorizontalAlignment.Left );
			_list.Columns.Add( "Received", 140, HorizontalAlignment.Left );
			_list.SelectedIndexChanged += new EventHandler( list_SelectedIndexChanged );
			_list.DoubleClick += new EventHandler( list_DoubleClick );
			Controls.Add( _list );
			Controls.Add( new Splitter() );
			Controls.Add( _tree );
			Controls.Add( standard );
			Controls.Add( menu );
			MainMenuStrip = menu;

			CurrentFolder = _session.GetDefaultFolder( OlDefaultFolders.olFolderInbox );
			// Mail that arrives or leaves from elsewhere (other threads, other programs) shows up
			// at the next look at the folder.
			Timer refresh = new Timer();
			refresh.Interval = 2000;
			refresh.Tick += delegate { fillList(); };
			refresh.Start();
			Disposed += delegate { refresh.Dispose(); };
		}

		internal static TreeNode folderNode( MAPIFolder folder )
		{
			TreeNode node = new TreeNode( folder.Name );
			node.Tag = folder;
			foreach ( MAPIFolder sub in folder.Folders )
			{
				node.Nodes.Add( folderNode( sub ) );
			}
			return node;
		}

		public Core.CommandBars CommandBars
		{
			get { return _bars; }
		}

		/// <summary>
		/// The items selected in the mail list.
		/// </summary>
		public Selection Selection
		{
			get { return new Selection( new ArrayList( _selection ) ); }
		}

		/// <summary>
		/// Setting it switches folders as a click in the folder tree does, BeforeFolderSwitch first.
		/// </summary>
		public MAPIFolder CurrentFolder
		{
			get { return _current; }
			set
			{
				if ( switchTo( value ) )
				{
					_switching = true;
					_tree.SelectedNode = findNode( _tree.Nodes, value.FullFolderPath );
					_switching = false;
				}
			}
		}

		private bool switchTo( MAPIFolder folder )
		{
			bool cancel = false;
			ExplorerEvents_10_BeforeFolderSwitchEventHandler handler = BeforeFolderSwitch;
			if ( handler != null )
			{
				handler( folder, ref cancel );
			}
			if ( cancel )
			{
				return false;
			}
			_current = folder;
			fillList();
			return true;
		}

		private static TreeNode findNode( TreeNodeCollection nodes, string path )
		{
			foreach ( TreeNode node in nodes )
			{
				if ( ( (MAPIFolder) node.Tag ).FullFolderPath == path )
				{
					return node;
				}
				TreeNode found = findNode( node.Nodes, path );
				if ( found != null )
				{
					return found;
				}
			}
			return null;
		}

		private void tree_BeforeSelect( object sender, TreeViewCancelEventArgs e )
		{
			if ( _switching )
			{
				return;
			}
			e.Cancel = !switchTo( (MAPIFolder) e.Node.Tag );
		}

		private void fillList()
		{
			StringBuilder listing = new StringBuilder( _current.DirPath );
			foreach ( string file in Directory.GetFiles( _current.DirPath ) )
			{
				listing.Append( file ).Append( File.GetLastWriteTime( file ).Ticks );
			}
			if ( listing.ToString() == _listed )
			{
				return;
			}
			_listed = listing.ToString();
			// Rows still there stay selected.
			ArrayList selected = new ArrayList();
			foreach ( object item in _selection )
			{
				MailItem mail = item as MailItem;
				if ( mail != null )
				{
					selected.Add( mail.FilePath );
				}
			}
			_list.BeginUpdate();
			_list.Items.Clear();
			foreach ( object item in _current.Items )
			{
				MailItem mail = item as MailItem;
				ContactItem contact = item as ContactItem;
				ListViewItem row = mail != null
					? new ListViewItem( new string[] { mail.SenderName, mail.Subject, mail.ReceivedTime.ToString( "g" ) } )
					: new ListViewItem( new string[] { contact.FullName, contact.Email1Address, "" } );
				if ( mail != null && mail.UnRead )
				{
					row.Font = new Font( _list.Font, FontStyle.Bold );
				}
				row.Tag = item;
				_list.Items.Add( row );
				row.Selected = mail != null && selected.Contains( mail.FilePath );
			}
			_list.EndUpdate();
			list_SelectedIndexChanged( _list, EventArgs.Empty );
		}

		private void list_SelectedIndexChanged( object sender, EventArgs e )
		{
			ArrayList selection = new ArrayList();
			foreach ( ListViewItem row in _list.SelectedItems )
			{
				selection.Add( row.Tag );
			}
			_selection = selection;
		}

		private void list_DoubleClick( object sender, EventArgs e )
		{
			foreach ( object item in _selection )
			{
				MailItem mail = item as MailItem;
				if ( mail != null )
				{
					mail.Display( false );
				}
			}
		}
	}

	internal class MailWindow : Form
	{
		public MailWindow( MailItem mail )
		{
			Text = mail.Subject;
			Size = new Size( 640, 480 );
			TextBox head = new TextBox();
			head.Multiline = true;
			head.ReadOnly = true;
			head.Dock = DockStyle.Top;
			head.Height = 80;
			head.Text = "From: " + mail.SenderName + " <" + mail.SenderEmailAddress + ">\r\nTo: " + mail.To
				+ "\r\nSubject: " + mail.Subject + "\r\nReceived: " + mail.ReceivedTime;
			TextBox body = new TextBox();
			body.Multiline = true;
			body.ReadOnly = true;
			body.ScrollBars = ScrollBars.Both;
			body.Dock = DockStyle.Fill;
			body.Text = mail.Body ?? Regex.Replace( mail.HTMLBody ?? "", "<[^>]*>", "" );
			Controls.Add( body );
			Controls.Add( head );
		}
	}

	internal class FolderPicker : Form
	{
		private TreeView _tree = new TreeView();
		private MAPIFolder _chosen;

		public FolderPicker( NameSpace session )
		{
			// Mono clears the tree's selection when the dialog closes, so the choice is kept here.
			_tree.AfterSelect += delegate( object sender, TreeViewEventArgs e ) { _chosen = (MAPIFolder) e.Node.Tag; };
			Text = "Select Folder";
			Size = new Size( 320, 400 );
			_tree.Dock = DockStyle.Fill;
			_tree.HideSelection = false;
			_tree.Nodes.Add( Explorer.folderNode( session.Folders[1] ) );
			_tree.ExpandAll();
			Panel buttons = new Panel();
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 36;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point( 140, 6 );
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.Location = new Point( 225, 6 );
			buttons.Controls.Add( ok );
			buttons.Controls.Add( cancel );
			Controls.Add( _tree );
			Controls.Add( buttons );
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public MAPIFolder Folder
		{
			get { return _chosen; }
		}
	}
}
