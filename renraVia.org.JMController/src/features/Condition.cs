using System;

namespace renraVia.org.JMController.features
{
	/// <summary>
	/// A test on a string against a condition value. Unless CaseSensitive, value and tested
	/// string are compared in lower case.
	/// </summary>
	public abstract class Condition
	{
		protected string _value;
		private string _conditionValue;
		private bool _caseSensitive = true;

		protected Condition(string conditionValue)
		{
			_conditionValue = conditionValue;
			_value = conditionValue;
		}

		public virtual bool CaseSensitive
		{
			get{ return _caseSensitive; }
			set
			{
				_caseSensitive = value;
				_value = (value || _conditionValue == null) ? _conditionValue : _conditionValue.ToLower();
			}
		}

		public bool doesMatch(string toMatch)
		{
			if(toMatch != null && !_caseSensitive)
				toMatch = toMatch.ToLower();
			return doesMatchImp(toMatch);
		}

		protected abstract bool doesMatchImp(string toMatch);

		/// <summary>
		/// The same condition on another value, keeping the case setting.
		/// </summary>
		public virtual Condition Clone(string conditionValue)
		{
			Condition clone = (Condition)MemberwiseClone();
			clone._conditionValue = conditionValue;
			clone.CaseSensitive = _caseSensitive;
			return clone;
		}

		public override string ToString()
		{
			return GetType().Name + "(" + _conditionValue + ")";
		}
	}
}
