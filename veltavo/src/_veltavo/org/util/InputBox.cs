using System;
using System.Drawing;
using System.Windows.Forms;

namespace _veltavo.org.util
{
	/// <summary>
	/// Uses the sender-plus-args signature, so it can back an event.
	/// </summary>
	public delegate void InputBoxValidatingHandler(object sender, InputBoxValidatingArgs e);

	/// <summary>
	/// The text to check; setting Cancel keeps the box open and shows Message at the text field.
	/// </summary>
	public class InputBoxValidatingArgs : EventArgs
	{
		public string Text;
		public string Message;
		public bool Cancel;
	}

	public class InputBoxResult
	{
		public bool OK;
		public string Text;
	}

	/// <summary>
	/// A modal prompt for one line of text.
	/// </summary>
	public class InputBox : Form
	{
		private TextBox textBox;
		private ErrorProvider errorProvider;
		private InputBoxValidatingHandler validator;

		private InputBox(string prompt, string title, string defaultResponse, InputBoxValidatingHandler validator)
		{
			this.validator = validator;
			Label label = new Label();
			label.Text = prompt;
			label.SetBounds(9, 10, 300, 16);
			textBox = new TextBox();
			textBox.Text = defaultResponse;
			textBox.SetBounds(12, 30, 296, 20);
			Button ok = new Button();
			ok.Text = "OK";
			ok.SetBounds(152, 62, 75, 23);
			ok.Click += new EventHandler(ok_Click);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(233, 62, 75, 23);
			errorProvider = new ErrorProvider();

			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(330, 96);
			Controls.AddRange(new Control[] { label, textBox, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		private void ok_Click(object sender, EventArgs e)
		{
			if (validator != null)
			{
				InputBoxValidatingArgs args = new InputBoxValidatingArgs();
				args.Text = textBox.Text;
				validator(this, args);
				if (args.Cancel)
				{
					errorProvider.SetError(textBox, args.Message);
					return;
				}
			}
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Shows the box until OK passes the validator or the user cancels. A cancelled box gives
		/// back the default text.
		/// </summary>
		public static InputBoxResult Show(string prompt, string title, string defaultResponse, InputBoxValidatingHandler validator)
		{
			using (InputBox box = new InputBox(prompt, title, defaultResponse, validator))
			{
				InputBoxResult result = new InputBoxResult();
				result.OK = box.ShowDialog() == DialogResult.OK;
				result.Text = result.OK ? box.textBox.Text : defaultResponse;
				return result;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				errorProvider.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
