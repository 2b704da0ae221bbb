namespace _veltavo.org.Database.SQL
{
	/// <summary>
	/// One batch of a SQL script (the text between two GO lines) with its number and the text of
	/// its first comment line as description.
	/// </summary>
	public class ScriptCommand
	{
		private int _number;
		private string _text;
		private string _description;

		public ScriptCommand(int number, string text, string description)
		{
			_number = number;
			_text = text;
			_description = description;
		}

		public int Number
		{
			get{ return _number; }
		}

		public string Text
		{
			get{ return _text; }
		}

		public string Description
		{
			get{ return _description; }
		}

		public override string ToString()
		{
			return _number + " " + _description;
		}
	}
}
