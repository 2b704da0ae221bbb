/*
 * Matches when the sender's user part meets the user condition and the domain condition holds for
 * the sender's domain or for the Received, Return-Path or Reply-To header. A null condition is
 * replaced by a TrueCondition.
 */
using System;
using _veltavo.org.messaging;
using renraVia.org.JMController.analysing;

namespace renraVia.org.JMController.features
{
	/// <summary>
	/// Matches the adresses of a message sender.
	/// </summary>
	/// <remarks>
	/// <para>Version 6.1.4: added new !</para>
	/// </remarks>
	public class SenderMatcher:Matcher
	{
		private Condition _user;
		private Condition _domain;

		public SenderMatcher(Condition user,Condition domain):base("Sender " + user+"  "+domain){
			if(user != null)
				_user = user;
			else
				_user = new TrueCondition();
			if(domain != null)
				_domain = domain;
			else 
				_domain = new TrueCondition();
		}

		public override bool doesMatch(Message aMessage)
		{
			if(aMessage.From != null){
				string from = AdressTools.extractAdress(aMessage.From);
				string user=null;
				string domain = null;
				// An address without '@' yields its whole text as the user and a null domain. More
				// than one '@', as in "a@b@c", also leaves the domain null.
				string[] s = from.Split(new char[]{'@'});
				if(s.Length >0 )
					user = s[0];
                if(s.Length == 2)
					domain = s[1];
				// Short-circuiting means the headers are tested only when the user matched and the
				// sender domain did not.
				return _user.doesMatch(user) && (_domain.doesMatch(domain)||
					_domain.doesMatch(aMessage["Received"])||_domain.doesMatch(aMessage["Return-Path"])||
					_domain.doesMatch(aMessage["Reply-To"]));
			}else{
				return false;
			}
		}

		public override string ToString(){
			return "Sender " + _user+"  "+_domain;
		}
	}
}
