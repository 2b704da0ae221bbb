// Stand-in for the office command bars (Microsoft.Office.Core): named bars over the explorer
// window's menu strip and tool strip, their controls, popups and buttons.
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

namespace Microsoft.Office.Core
{
	public enum MsoControlType
	{
		msoControlButton = 1
	}

	public enum MsoButtonStyle
	{
		msoButtonAutomatic = 0,
		msoButtonIcon = 1,
		msoButtonCaption = 2,
		msoButtonIconAndCaption = 3
	}

	public delegate void _CommandBarButtonEvents_ClickEventHandler( CommandBarButton Ctrl, ref bool CancelDefault );

	public class CommandBars
	{
		private CommandBar[] _bars;

		internal CommandBars( params CommandBar[] bars )
		{
			_bars = bars;
		}

		public CommandBar this[ object Index ]
		{
			get
			{
				foreach ( CommandBar bar in _bars )
				{
					// The (string) cast fails on a number in this stub, while the Office
					// collection also takes a position.
					if ( bar.Name == (string) Index )
					{
						return bar;
					}
				}
				throw new ArgumentException( "No command bar " + Index );
			}
		}
	}

	public class CommandBar
	{
		private string _name;
		private CommandBarControls _controls;

		internal CommandBar( string name, ToolStrip strip )
		{
			_name = name;
			_controls = new CommandBarControls( strip.Items, strip is MenuStrip );
		}

		public string Name
		{
			get { return _name; }
		}

		public CommandBarControls Controls
		{
			get { return _controls; }
		}

		/// <summary>
		/// The first control, popups searched too, with that id and tag; null when none.
		/// </summary>
		public CommandBarControl FindControl( object Type, object Id, object Tag, object Visible, object Recursive )
		{
			// Type, Visible and Recursive are ignored here and popups are always searched, whereas
			// Office searches popups only when Recursive is true.
			return _controls.find( Id, Tag );
		}

		/// <summary>
		/// Removes every control added after the bar was built.
		/// </summary>
		public void Reset()
		{
			_controls.reset();
		}
	}

	public class CommandBarControls : IEnumerable
	{
		private ToolStripItemCollection _items;
		private bool _menu;
		private ArrayList _controls = new ArrayList();

		internal CommandBarControls( ToolStripItemCollection items, bool menu )
		{
			_items = items;
			_menu = menu;
		}

		/// <summary>
		/// By caption (accelerator marks ignored) or by 1-based position.
		/// </summary>
		public CommandBarControl this[ object Index ]
		{
			get
			{
				if ( Index is int )
				{
					return (CommandBarControl) _controls[(int) Index - 1];
				}
				foreach ( CommandBarControl c in _controls )
				{
					if ( c.Caption.Replace( "&", "" ) == ( (string) Index ).Replace( "&", "" ) )
					{
						return c;
					}
				}
				throw new ArgumentException( "No control " + Index );
			}
		}

		public CommandBarControl Add( object Type, object Id, object Parameter, object Before, object Temporary )
		{
			// This always appends a button, whatever Type, Parameter, Before or Temporary say,
			// while Office can make other kinds of control and insert before a given position.
			return add( new CommandBarButton( _menu ? (ToolStripItem) new ToolStripMenuItem() : new ToolStripButton(), Id is int ? (int) Id : 1 ), false );
		}

		internal CommandBarControl add( CommandBarControl control, bool builtIn )
		{
			control.Owner = this;
			control.BuiltIn = builtIn;
			_controls.Add( control );
			_items.Add( control.Item );
			return control;
		}

		internal void remove( CommandBarControl control )
		{
			_controls.Remove( control );
			_items.Remove( control.Item );
		}

		internal CommandBarControl find( object id, object tag )
		{
			foreach ( CommandBarControl c in _controls )
			{
				if ( ( id == Missing.Value || id.Equals( c.Id ) ) && ( tag == Missing.Value || tag.Equals( c.Tag ) ) )
				{
					return c;
				}
				CommandBarPopup popup = c as CommandBarPopup;
				CommandBarControl found = popup == null ? null : popup.Controls.find( id, tag );
				if ( found != null )
				{
					return found;
				}
			}
			return null;
		}

		internal void reset()
		{
			foreach ( CommandBarControl c in new ArrayList( _controls ) )
			{
				if ( !c.BuiltIn )
				{
					remove( c );
				}
				else if ( c is CommandBarPopup )
				{
					( (CommandBarPopup) c ).Controls.reset();
				}
			}
		}

		public IEnumerator GetEnumerator()
		{
			return _controls.GetEnumerator();
		}
	}

	public class CommandBarControl
	{
		internal ToolStripItem Item;
		internal CommandBarControls Owner;
		internal bool BuiltIn;
		private int _id;
		private string _tag = "";
		private bool _visible = true;
		private bool _enabled = true;

		internal CommandBarControl( ToolStripItem item, int id )
		{
			Item = item;
			_id = id;
		}

		public int Id
		{
			get { return _id; }
		}

		public string Caption
		{
			get { return Item.Text; }
			set { Item.Text = value; }
		}

		public string Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		public bool Visible
		{
			get { return _visible; }
			set
			{
				_visible = value;
				Item.Visible = value;
			}
		}

		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				Item.Enabled = value;
			}
		}

		public void Delete( object Temporary )
		{
			Owner.remove( this );
		}
	}

	public class CommandBarButton : CommandBarControl
	{
		private MsoButtonStyle _style;
		private int _faceId;

		public event _CommandBarButtonEvents_ClickEventHandler Click;

		internal CommandBarButton( ToolStripItem item, int id ) : base( item, id )
		{
			item.Click += new EventHandler( item_Click );
		}

		private void item_Click( object sender, EventArgs e )
		{
			bool cancel = false;
			_CommandBarButtonEvents_ClickEventHandler handler = Click;
			if ( handler != null )
			{
				handler( this, ref cancel );
			}
		}

		public MsoButtonStyle Style
		{
			get { return _style; }
			set
			{
				_style = value;
				Item.DisplayStyle = value == MsoButtonStyle.msoButtonIcon ? ToolStripItemDisplayStyle.Image
					: value == MsoButtonStyle.msoButtonCaption ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText;
			}
		}

		/// <summary>
		/// The number of a face in the office icon set, which the stand-in does not draw.
		/// </summary>
		public int FaceId
		{
			get { return _faceId; }
			set { _faceId = value; }
		}

		public void CopyFace()
		{
			if ( Item.Image != null )
			{
				Clipboard.SetImage( Item.Image );
			}
		}

		public void PasteFace()
		{
			if ( Clipboard.ContainsImage() )
			{
				Item.Image = Clipboard.GetImage();
			}
		}
	}

	public class CommandBarPopup : CommandBarControl
	{
		private CommandBarControls _controls;

		internal CommandBarPopup( ToolStripMenuItem item, int id ) : base( item, id )
		{
			_controls = new CommandBarControls( item.DropDownItems, true );
		}

		public CommandBarControls Controls
		{
			get { return _controls; }
		}
	}
}
