/*
 * Shows each newly classified mail in a borderless, topmost popup that slides up from the bottom
 * right of the primary screen's working area, and keeps a tray icon whose context menu opens the
 * program's dialogs. Callers hand messages to AddMessage, which only enqueues them. The queue's
 * OnBegin, OnWork and OnIdle handlers then set the count worker's direction, restart it, fill in
 * the labels and start or stop the spinning tray icon. Each position the count worker reports
 * becomes an opacity and a location in worker_OnWork. The methods that change controls from these
 * callbacks first move onto the UI thread with Invoke.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using _veltavo.org.util;
using _veltavo.org.messaging;
using renraVia.org.JMController;

namespace renraVia.org.calleLio.UI
{
	public class NewMailAlertForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem3;
		private _veltavo.org.forms.GPanel panel1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.LinkLabel llBody;
		private System.Windows.Forms.LinkLabel llTitle;
		private System.Windows.Forms.LinkLabel llFrom;
		private System.Windows.Forms.ImageList iconsList;
		private System.Windows.Forms.MenuItem menuItem4;
		private jcConsole _con;
		private System.Drawing.Icon _notifyIcon;
		/// <summary>
		/// The message most recently shown by showMessage; the three link labels open it.
		/// </summary>
		private ClassifiedMessage currentMessage;
		/// <summary>
		/// Drives the slide and fade. init sets Max to 10, and each position it reports goes to
		/// worker_OnWork.
		/// </summary>
		private ContDownWorker worker;
		/// <summary>
		/// Holds the messages from AddMessage; its OnWork handler gets one queued item per call.
		/// </summary>
		private WorkQueue messages;
		private System.Windows.Forms.MenuItem menuItem5;
		/// <summary>
		/// Scales the form width in initSizes and caps the shown body at twice this value, 64
		/// characters.
		/// </summary>
		private int messageLength = 32;
		private System.Windows.Forms.MenuItem menuItem6;
		private Thread notifyIconWorker;
		/// <summary>
		/// Maps a frame index to the Icon made from that iconsList image; setIcon fills it lazily.
		/// </summary>
		private System.Collections.Hashtable spinnerIcons = new System.Collections.Hashtable();
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItem13;
		private bool enabledAlert = true;
		private UIManager _um;
		public bool EnabledAlert {
			get { return enabledAlert; }
			set { enabledAlert = value; }
		}
		/// <summary>
		/// Only the two-argument constructor sets _um, _con and _notifyIcon; this one builds the
		/// queue and the layout alone.
		/// </summary>
		public NewMailAlertForm()
		{
			this.init();
			InitializeComponent();
			this.initSizes();
		}

		/// <summary>
		/// initSizes must follow InitializeComponent because it reads the label fonts. _notifyIcon
		/// keeps the designer's tray icon so setIconVisible can put it back after spinning.
		/// </summary>
		public NewMailAlertForm(UIManager um, jcConsole con)
		{			
			this._con	= con;
			this._um	= um;
			this.init();
			InitializeComponent();
			this.Opacity = 0;
			this.initSizes();
			this._notifyIcon = this.notifyIcon1.Icon;
		
		}

		/// <summary>
		/// Sizes the form from the largest label font. With all three labels at Tahoma 8.25 pt,
		/// width = (int)(32 * 8.25) = 264, so each label gets 264 px and the form 304 px, leaving
		/// 40 px for the picture column.
		/// </summary>
		private void initSizes()
		{
			float fs = 0F;
			float l = this.llTitle.Font.SizeInPoints;
			if (l > fs) fs = l;
			l = this.llFrom.Font.SizeInPoints;
			if (l > fs) fs = l;
			l = this.llBody.Font.SizeInPoints;
			if (l > fs) fs = l;
			int width = (int) (this.messageLength * fs);
			this.Width = 40+width;
			this.llTitle.Width = width;
			this.llFrom.Width = width;
			this.llBody.Width = width;
		}

		/// <summary>
		/// Creates the count worker and the message queue and hooks their events to the handlers
		/// below.
		/// </summary>
		private void init()
		{
			this.worker = new ContDownWorker("NewMailAlertForm Count");
			this.worker.Max = 10;
			this.worker.IntervalPauseTime = 100;
			this.worker.OnWork += new DoCounter(this.worker_OnWork);
			this.worker.OnIdle += new WorkerDelegate(this.worker_OnIdle);
			this.messages = new WorkQueue("NewMailAlertForm Message Qeue");
			this.messages.CycleTime = 5000;
			this.messages.IntervalPauseTime = 750;
			this.messages.OnWork +=new ProcessWorkQueueItem(this.messages_OnWork);
			this.messages.OnIdle += new WorkerDelegate(this.messages_OnIdle);
			this.messages.OnBegin +=new WorkerDelegate(this.messages_OnBegin);
		}

		/// <summary>
		/// When the queue begins, the popup counts up, rising and fading in, and shows the
		/// processing text with the spinning icon.
		/// </summary>
		private void messages_OnBegin()
		{
			this.worker.Direction = Direction.UP;
			this.worker.newWork();
			this.doStart();
		}

		/// <summary>
		/// On the queue's idle event the direction is set to DOWN before newWork, so the restart
		/// counts the popup back out. The labels switch to the cleaning text and the spinner stops.
		/// A thread interrupt during these steps is only logged.
		/// </summary>
		private void messages_OnIdle()
		{
			try {
				this.worker.Direction = Direction.DOWN;
				this.doFinish();
				this.worker.newWork();
			} catch (System.Threading.ThreadInterruptedException ) {
				Logger.log(this.Name+" Worker was interrupted on messages_OnIdle");
			}
		}

		/// <summary>
		/// Raises the popup again only when it is not fully up, for example when an item arrives
		/// after a count down began. It then shows the item, which must be a ClassifiedMessage or
		/// the cast throws InvalidCastException.
		/// </summary>
		private void messages_OnWork(int remaining, object obj)
		{
			if (!this.worker.IsOnMaxPosition){
				this.worker.Direction = Direction.UP;
				this.worker.newWork();
			}
			ClassifiedMessage aMessage = (ClassifiedMessage)obj;
			this.showMessage(aMessage);
		}

		private void worker_OnIdle()
		{}

		/// <summary>
		/// With Max 10, position p gives opacity p/10 and lifts the form by p tenths of its height.
		/// For a height of 96, p = 5 gives opacity 0.5 and top = bottom - (int)(9.6 * 5) = bottom -
		/// 48. At p = 10 the whole form sits above the bottom point at full opacity.
		/// </summary>
		private void worker_OnWork(int position)
		{
			Rectangle form = this.Bounds;
			Point destOpa = this.getMaxAlertPos();

    		double s = form.Height /10d;
			this.setAlertWindow(10d*position/100d, new Point(destOpa.X,destOpa.Y-(int)(s*position)));
		}

		private delegate void CallBack();
		public void doStart()
		{
			// StartIcon runs after marshalling, so the spinner thread is started from the UI
			// thread. When it is already running, the call returns at once.
			if (this.InvokeRequired)
			{
				try {
					this.Invoke(new NewMailAlertForm.CallBack(doStart), new object[]{});
					return;
				} catch ( Exception e ) {
					Logger.log("NewMail:", e);
				}
			}
			this.StartIcon();
			// Image 5 serves both this processing text and the cleaning text in doFinish; images 0
			// to 4 mark messages in showMessage.
			this.pictureBox1.Image = this.imageList1.Images[5];
			this.llFrom.Text  = "Processing new messages";
			this.llTitle.Text = " ";
			this.llBody.Text  = " ";
		}
		
		/// <summary>
		/// Runs from messages_OnIdle. StopIcon ends the spinner thread and restores the startup
		/// tray icon.
		/// </summary>
		private void doFinish()
		{
			if (this.InvokeRequired)
				this.Invoke(new NewMailAlertForm.CallBack(doFinish), new object[]{});
			else {
				this.pictureBox1.Image = this.imageList1.Images[5];
				this.llFrom.Text  = "Cleaning inbox";
				this.llTitle.Text = " ";
				this.llBody.Text  = " ";
				this.StopIcon();
			}
		}

		/// <summary>
		/// Only enqueues; the message is displayed later through messages_OnWork.
		/// </summary>
		public void AddMessage(ClassifiedMessage aMessage){
			this.messages.Enqueue(aMessage);
		}

		private delegate void CB_newMessageCallback(ClassifiedMessage aMessage);
		public void showMessage(ClassifiedMessage aMessage)
		{
			this.worker.Direction = Direction.UP;
			this.worker.newWork();
			if (this.InvokeRequired)
				this.Invoke(new CB_newMessageCallback(showMessage), new object[]{aMessage});
			else{
				this.currentMessage = aMessage;
				string from = " ";
				string title = " ";
				_veltavo.org.messaging.Message m = aMessage.Message;
				// A missing sender or subject leaves a single space instead of the prefixed text.
				if (m.From != null)
				{
					from  = "From: "+m.From;
				}
				if (m.Subject != null)
				{
					title = "Subject: "+m.Subject;
				}
				// Later checks overwrite earlier ones, so a black-list or white-list match
				// outranks the class picture. A class other than these three with no list match
				// keeps the picture shown before.
				if (aMessage.Class == MessageClass.Good) 
					    this.pictureBox1.Image = this.imageList1.Images[0];
				if (aMessage.Class == MessageClass.PossibleGood) 
						this.pictureBox1.Image = this.imageList1.Images[1];
				if (aMessage.Class == MessageClass.Uncertain) 
						this.pictureBox1.Image = this.imageList1.Images[2];
				if (aMessage.IsInBlockList == renraVia.org.JMController.blockList.BlockListType.blackList) 
						this.pictureBox1.Image = this.imageList1.Images[3];
				if (aMessage.IsInBlockList == renraVia.org.JMController.blockList.BlockListType.whiteList) 
						this.pictureBox1.Image = this.imageList1.Images[4];
				this.llFrom.Text  = from;
				this.llFrom.Refresh();
				this.llTitle.Text = title;
				this.llTitle.Refresh();
				// Bodies over 64 characters are cut to their first 64, so a 100-character body
				// shows characters 0 to 63. A null or empty body shows "...".
				if (m.Body != null && m.Body.Length > 0){
					if (m.Body.Length > (this.messageLength*2)){
						this.llBody.Text = m.Body.Substring(0,(this.messageLength*2));					 
					}else{
						this.llBody.Text = m.Body;
					}
				}else{
					this.llBody.Text = "...";
				}
			}
		}
		
		/// <summary>
		/// The form starts at opacity 0, so it stays invisible until worker_OnWork raises it
		/// through setAlertWindow.
		/// </summary>
		public void ShowAlertWindow()
		{
			if (this.InvokeRequired)
				this.Invoke(new NewMailAlertForm.CallBack(ShowAlertWindow), new object[]{});
			else
				base.Show();
		}

		private Point getMaxAlertPos(){
			Rectangle workArea = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
			Rectangle form = this.Bounds;

			// The origin is added to the width and height, so the popup lands 6 px in from the
			// right and bottom edges of the working area wherever it starts. This point is
			// the form's top-left at position 0; worker_OnWork lifts it from there.
			int opaqueAlertWindowLeft = workArea.Width + workArea.X - form.Width - 6;
			int opaqueAlertWindowBottom = workArea.Height + workArea.Y - 6;
			return new Point(opaqueAlertWindowLeft,opaqueAlertWindowBottom);
		}

		private delegate void setAlertWindowCall(double opacity, Point pos);
		
		/// <summary>
		/// Opacity and Location are set together on the UI thread, so each step fades and moves the
		/// form in one call.
		/// </summary>
		private void setAlertWindow(double opacity, Point pos)
		{
			if (this.InvokeRequired)
				this.Invoke(new setAlertWindowCall(setAlertWindow), new object[]{opacity, pos});
			else{
				this.Opacity   = opacity;
				this.Location  = pos;
			}
		}

		/// <summary>
		/// The getter reads the control directly, while the setter goes through setIconVisible on
		/// the UI thread.
		/// </summary>
		public bool IconVisible {
			get { return this.notifyIcon1.Visible; }
			set {
				this.setIconVisible(value);
			}
		}
		public delegate void DoCsetIconVisible(bool value);
		private void setIconVisible(bool value)
		{
		    if (this.InvokeRequired)
		    {
				this.Invoke(new DoCsetIconVisible(setIconVisible), new object[]{value});
		    }else{
			// The icon is always restored to the startup icon; StopIcon relies on this to clear
			// the last spinning frame.
			this.notifyIcon1.Icon = this._notifyIcon;
			this.notifyIcon1.Visible = value;
		    }
		}

		/// <summary>
		/// Called from doFinish on the UI thread. Abort ends the spinner loop, and setting
		/// IconVisible then replaces the last frame.
		/// </summary>
		private void StopIcon(){
			if (this.notifyIconWorker != null){
				this.notifyIconWorker.Abort();
				this.notifyIconWorker = null;
			}
			this.IconVisible = true;
		}
		
		private void StartIcon(){
			// Only one spinner thread runs at a time; a thread that is still alive (also while it
			// sleeps between frames) is kept.
			if (this.notifyIconWorker != null && this.notifyIconWorker.IsAlive)
				return;
			// A finished thread is replaced by a new one. Being a background thread, it does not
			// keep the process alive.
			if (this.notifyIconWorker != null) 
				this.notifyIconWorker.Abort();
			this.notifyIconWorker = new Thread(new ThreadStart(this._spinning_icon_worker));
			this.notifyIconWorker.IsBackground = true;
			this.notifyIconWorker.Start();
		}
		
		private void _spinning_icon_worker(){
			try{
				int iconCount  = this.iconsList.Images.Count;
				int iconPos = 0;
				// Only the first three iconsList frames are cycled, giving the order 0, 1, 2, 0 at
				// 500 ms each. A failing frame is logged and the loop goes on. The Abort from
				// StopIcon or Dispose ends the loop and is logged by the outer catch.
				iconCount = 3;
				while(true){
					try{
						this.setIcon(iconPos);
					}catch(Exception catchit){
						Logger.log("NewMail - " + "_spinning_icon_worker",catchit);
					}
					iconPos++;
					if (iconPos >=iconCount)
						iconPos = 0;
					System.Threading.Thread.Sleep(500);
				}
			}catch(Exception catchit){
				Logger.log("NewMail - " + "_spinning_icon_worker",catchit);
			}
		}
		
		private delegate void SetIconCall(int number);
		
		private void setIcon(int number)
		{
		    // The spinner thread arrives here off the UI thread, so each frame is set through
		    // Invoke.
		    if (this.InvokeRequired)
		    {
				this.Invoke(new NewMailAlertForm.SetIconCall(this.setIcon), new object[]{number});
		    }else{
				// Each frame image gets its icon, with its GDI handle from GetHicon, only once;
				// later turns reuse it.
				if (!this.spinnerIcons.Contains(number))
					this.spinnerIcons[number] = System.Drawing.Icon.FromHandle(((System.Drawing.Bitmap)this.iconsList.Images[number]).GetHicon());
				this.notifyIcon1.Icon = (System.Drawing.Icon)this.spinnerIcons[number];
	    	}
		}

		#region AUTO GENERATED CODE
		/// <summary>
		/// Die benutzten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The spinner thread is aborted before components are disposed, so it stops setting
			// frames on a tray icon that is being disposed.
			if( disposing )
			{
				if (this.notifyIconWorker != null)
					this.notifyIconWorker.Abort();
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Vom Windows Form Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NewMailAlertForm));
			this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.iconsList = new System.Windows.Forms.ImageList(this.components);
			this.panel1 = new _veltavo.org.forms.GPanel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.llBody = new System.Windows.Forms.LinkLabel();
			this.llTitle = new System.Windows.Forms.LinkLabel();
			this.llFrom = new System.Windows.Forms.LinkLabel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// notifyIcon1
			// 
			this.notifyIcon1.ContextMenu = this.contextMenu1;
			this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
			this.notifyIcon1.Text = "Junk Chief";
			this.notifyIcon1.Visible = true;
			this.notifyIcon1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDown);
			this.notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItem9,
																						 this.menuItem12,
																						 this.menuItem4,
																						 this.menuItem11,
																						 this.menuItem8,
																						 this.menuItem7,
																						 this.menuItem5,
																						 this.menuItem1,
																						 this.menuItem10,
																						 this.menuItem13,
																						 this.menuItem6,
																						 this.menuItem3,
																						 this.menuItem2});
			this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 0;
			this.menuItem9.Text = "About ...";
			this.menuItem9.Click += new System.EventHandler(this.menuItem9_Click);
			// 
			// menuItem12
			// 
			this.menuItem12.Index = 1;
			this.menuItem12.Text = "-";
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.Text = "Check for new Version ...";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// menuItem11
			// 
			this.menuItem11.Index = 3;
			this.menuItem11.Text = "Go renraVia.org ...";
			this.menuItem11.Click += new System.EventHandler(this.menuItem11_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 4;
			this.menuItem8.Text = "-";
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 5;
			this.menuItem7.Text = "Startup Wizard ...";
			this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 6;
			this.menuItem5.Text = "Trainings Wizard ...";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 7;
			this.menuItem1.Text = "Configuration ...";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click_1);
			// 
			// menuItem13
			// 
			this.menuItem13.Index = 9;
			this.menuItem13.Text = "Statistics ...";
			this.menuItem13.Click += new System.EventHandler(this.menuItem13_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 8;
			this.menuItem10.Text = "-";
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 10;
			this.menuItem6.Text = "Database Info ...";
			this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 11;
			this.menuItem3.Text = "-";
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 12;
			this.menuItem2.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.menuItem2.Text = "New Mail Explorer ...";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// iconsList
			// 
			this.iconsList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.iconsList.ImageSize = new System.Drawing.Size(16, 16);
			this.iconsList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("iconsList.ImageStream")));
			this.iconsList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.panel1.BeginColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(230)), ((System.Byte)(251)));
			this.panel1.Controls.Add(this.pictureBox1);
			this.panel1.Controls.Add(this.llBody);
			this.panel1.Controls.Add(this.llTitle);
			this.panel1.Controls.Add(this.llFrom);
			this.panel1.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(135)), ((System.Byte)(180)), ((System.Byte)(240)));
			this.panel1.Font = new System.Drawing.Font("Courier New", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.panel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panel1.HasMiniTitle = true;
			this.panel1.HeadBeginColor = System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(93)), ((System.Byte)(184)));
			this.panel1.HeadEndColor = System.Drawing.Color.FromArgb(((System.Byte)(67)), ((System.Byte)(110)), ((System.Byte)(182)));
			this.panel1.Header = "";
			this.panel1.HeaderFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.panel1.HeaderHeight = 10;
			this.panel1.Image = null;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Opacity = 0F;
			this.panel1.Size = new System.Drawing.Size(376, 96);
			this.panel1.TabIndex = 3;
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(8, 16);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(27, 25);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;
			// 
			// llBody
			// 
			this.llBody.BackColor = System.Drawing.Color.Transparent;
			this.llBody.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.llBody.ForeColor = System.Drawing.SystemColors.ControlText;
			this.llBody.LinkColor = System.Drawing.Color.FromArgb(((System.Byte)(236)), ((System.Byte)(243)), ((System.Byte)(255)));
			this.llBody.Location = new System.Drawing.Point(40, 48);
			this.llBody.Name = "llBody";
			this.llBody.Size = new System.Drawing.Size(336, 40);
			this.llBody.TabIndex = 4;
			this.llBody.TabStop = true;
			this.llBody.Text = "a Text";
			this.llBody.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llBody_LinkClicked);
			// 
			// llTitle
			// 
			this.llTitle.BackColor = System.Drawing.Color.Transparent;
			this.llTitle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.llTitle.LinkColor = System.Drawing.SystemColors.Highlight;
			this.llTitle.Location = new System.Drawing.Point(40, 32);
			this.llTitle.Name = "llTitle";
			this.llTitle.Size = new System.Drawing.Size(336, 16);
			this.llTitle.TabIndex = 3;
			this.llTitle.TabStop = true;
			this.llTitle.Text = "From:";
			this.llTitle.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llTitle_LinkClicked);
			// 
			// llFrom
			// 
			this.llFrom.BackColor = System.Drawing.Color.Transparent;
			this.llFrom.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.llFrom.LinkColor = System.Drawing.SystemColors.Highlight;
			this.llFrom.Location = new System.Drawing.Point(40, 16);
			this.llFrom.Name = "llFrom";
			this.llFrom.Size = new System.Drawing.Size(336, 16);
			this.llFrom.TabIndex = 2;
			this.llFrom.TabStop = true;
			this.llFrom.Text = "Processing new messages";
			this.llFrom.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llFrom_LinkClicked);
			// 
			// NewMailAlertForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(376, 96);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "NewMail";
			this.Opacity = 0;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		private void notifyIcon1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void contextMenu1_Popup(object sender, System.EventArgs e)
		{
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			base.Show();
		}
		
		/// <summary>
		/// New Mail Explorer item (Ctrl+N); the tray icon's double-click opens the same view.
		/// </summary>
		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			this._um.showInboxExplorer();
		}

		private void panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		}

		/// <summary>
		/// These handlers open the message last shown by showMessage; until the first message
		/// arrives currentMessage is null and a click opens nothing.
		/// </summary>
		private void llFrom_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if (this.currentMessage != null)
				this.currentMessage.Message.display();
		}

		private void llTitle_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if (this.currentMessage != null)
				this.currentMessage.Message.display();
		}

		private void llBody_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if (this.currentMessage != null)
				this.currentMessage.Message.display();
		}

		private void notifyIcon1_DoubleClick(object sender, System.EventArgs e)
		{
			this._um.showInboxExplorer();
		}

		/// <summary>
		/// The menu handlers below forward to the jcConsole or UIManager given to the two-argument
		/// constructor, or to static jcFactory calls that need neither.
		/// </summary>
		private void menuItem1_Click_1(object sender, System.EventArgs e)
		{
			this._con.showSettings();
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			renraVia.org.calleLio.factory.jcFactory.CheckVersioOnWeb();
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			this._con.showLeranWizard();
		}

		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			this._con.showDatabaseInfo();
		}

		private void menuItem9_Click(object sender, System.EventArgs e)
		{
			this._con.showAbout();
		}

		private void menuItem11_Click(object sender, System.EventArgs e)
		{
			renraVia.org.calleLio.factory.jcFactory.GoHomePage();
		}

		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			this._con.showCongigWizard();
		}

		/// <summary>
		/// Statistics item, placed at index 9 after the separator at index 8.
		/// </summary>
		private void menuItem13_Click(object sender, System.EventArgs e)
		{
			this._con.ShowStatistics();
		}
	}
}
