/*
 * A fixed dialog that follows a running SQLScriptManager, whose script must already be loaded
 * because the bar's maximum is taken from the command count. Each OnCommandSubmitted report adds a
 * line "command : answer", scrolls it into view and advances the bar.
 */
using System.Drawing;
using System.Windows.Forms;

namespace _veltavo.org.Database.SQL
{
	/// <summary>
	/// Shows the progress of a SQL script while the script manager runs it.
	/// </summary>
	public class DBCreator : Form
	{
		private Label _label;
		private ProgressBar _progress;
		private ListBox _list;

		public DBCreator(SQLScriptManager manager)
		{
			_label = new Label();
			_label.Text = "Creating the database (script version " + manager.Version + ") ...";
			_label.SetBounds(8, 8, 376, 20);
			_progress = new ProgressBar();
			_progress.SetBounds(8, 32, 376, 20);
			_progress.Maximum = manager.Commands.Count;
			_list = new ListBox();
			_list.SetBounds(8, 60, 376, 160);
			Controls.Add(_label);
			Controls.Add(_progress);
			Controls.Add(_list);
			ClientSize = new Size(392, 228);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ControlBox = false;
			Text = "Database";
			manager.OnCommandSubmitted += new DLG_CommandSubmitted(commandSubmitted);
		}

		private void commandSubmitted(ScriptCommand command, string answer)
		{
			_list.Items.Add(command + " : " + answer);
			_list.TopIndex = _list.Items.Count - 1;
			// The guard keeps Value at Maximum if more reports arrive than commands were counted,
			// because setting it higher would throw.
			if(_progress.Value < _progress.Maximum)
				_progress.Value++;
			Refresh();
		}
	}
}
