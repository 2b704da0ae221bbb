/*
 * Connection states with a change-notification delegate, a mood enum used as a learning direction,
 * and a token-dispatch callback delegate.
 */
using System;

namespace renraVia.org.JMController.database
{

	public enum JCConnectionState
	{
		OK, 
		NotExists, 
		Outdated, 
		CanNotConnect, 
		Closeing, 
		Closed
	};

	public delegate void DoConnectionStateChanged(JCConnectionState state);

	public	enum mood { Unknown, Good, Bad, Idle };

	public delegate void OnTokenDispatched(System.Collections.IList tokens, String data, String partName, int NumOfAppear);
}
