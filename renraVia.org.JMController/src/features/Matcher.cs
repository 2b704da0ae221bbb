using _veltavo.org.messaging;

namespace renraVia.org.JMController.features
{
	/// <summary>
	/// A feature rule on a whole message; its name names the feature token it yields.
	/// </summary>
	public abstract class Matcher
	{
		private string _name;

		protected Matcher(string name)
		{
			_name = name;
		}

		public abstract bool doesMatch(Message aMessage);

		public override string ToString()
		{
			return _name;
		}
	}
}
