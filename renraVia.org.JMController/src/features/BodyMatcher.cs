using System;
using _veltavo.org.messaging;

namespace renraVia.org.JMController.features
{
	/// <summary>
	/// Matches a message Body. This matcher is obsolete since version 6.
	/// </summary>
	/// <remarks>
	/// Version 6.1.4 no change
	/// </remarks>
	public class BodyMatcher : Matcher
	{
		private Condition _condition;

		/// <summary>
		/// The condition is not null-checked, so a null condition fails only when a message with a
		/// body is tested.
		/// </summary>
		public BodyMatcher(Condition condition):base("Body " + condition){
			_condition = condition;
		}

		public override bool doesMatch(Message aMessage)
		{
			// A message with no body never matches.
			if(aMessage.Body != null){
				if(_condition.doesMatch(aMessage.Body))
					return true;
			}
			return false;
		}

		public override string ToString()
		{
			return "Body " + _condition;
		}
	}
}
