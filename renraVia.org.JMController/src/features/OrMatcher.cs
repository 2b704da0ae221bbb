using System;
using System.Collections;
using renraVia.org.JMController.database;


namespace renraVia.org.JMController.features
{
	
	/// <summary> Tests one or more condition to determine if at least one of the conditions 
	/// is true.
	/// </summary>
	
	public class OrMatcher:Matcher
	{
		
		private IList _matchers;
		
		public OrMatcher():base("*OrMatcher*")
		{
			_matchers = new System.Collections.ArrayList();
		}
		public OrMatcher(Matcher match1, Matcher match2):base("*OrMatcher*")
		{
			_matchers = new System.Collections.ArrayList();
			_matchers.Add(match1);
			_matchers.Add(match2);
		}
		
		public int Count
		{
			get
			{
				return _matchers.Count;
			}
		}
		
		
		/// <summary>
		/// Stops at the first matching matcher; an empty OrMatcher matches nothing.
		/// </summary>
		public override bool doesMatch(_veltavo.org.messaging.Message aMessage)
		{
			bool ret = false;
			foreach (Matcher matcher in _matchers)
			{
				if (matcher.doesMatch(aMessage))
				{
					ret = true;
					break;
				}
			}
			return ret;
		}
		
		public virtual void add(Matcher matcher)
		{
			_matchers.Add(matcher);
		}


        /// <param name="args">the command line arguments
        /// </param>
        [STAThread]
        public static void  Main(System.String[] args)
        {
            OrMatcher docOr = new OrMatcher();
        }
    }
}
