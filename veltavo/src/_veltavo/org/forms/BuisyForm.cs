using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace _veltavo.org.forms
{
	/// <summary>
	/// A small "please wait" window that runs on a GUI thread of its own, so it stays painted
	/// while the calling thread is busy. DisplayBuisy shows it with a text (or changes the text),
	/// CloseDisplay hides it again; both may be called from any thread.
	/// </summary>
	public class BuisyForm : Form
	{
		private static BuisyForm _form;
		private static Thread _thread;
		private static object _lock = new object();

		private Label _label;

		private BuisyForm()
		{
			_label = new Label();
			_label.Dock = DockStyle.Fill;
			_label.TextAlign = ContentAlignment.MiddleCenter;
			Controls.Add(_label);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(320, 60);
			ShowInTaskbar = false;
			TopMost = true;
			ControlBox = false;
			Text = "Please wait";
		}

		/// <summary>
		/// Starts the GUI thread of the busy window once; later calls do nothing.
		/// </summary>
		public static void InitGUIThread()
		{
			lock(_lock)
			{
				if(_thread != null)
					return;
				ManualResetEvent ready = new ManualResetEvent(false);
				_thread = new Thread(delegate()
				{
					_form = new BuisyForm();
					IntPtr handle = _form.Handle;
					ready.Set();
					Application.Run();
				});
				_thread.Name = "BuisyForm";
				_thread.IsBackground = true;
				_thread.SetApartmentState(ApartmentState.STA);
				_thread.Start();
				ready.WaitOne();
			}
		}

		public static void DisplayBuisy(string text)
		{
			InitGUIThread();
			_form.BeginInvoke(new MethodInvoker(delegate()
			{
				_form._label.Text = text;
				if(!_form.Visible)
					_form.Show();
				_form.BringToFront();
				_form.Refresh();
			}));
		}

		public static void CloseDisplay()
		{
			if(_form == null)
				return;
			_form.BeginInvoke(new MethodInvoker(delegate()
			{
				_form.Hide();
			}));
		}
	}
}
