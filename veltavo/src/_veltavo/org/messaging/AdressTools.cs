namespace _veltavo.org.messaging
{
	public class AdressTools
	{
		private static readonly char[] separators = { ' ', '\t', '"', '\'', ',', ';', '(', ')', '<', '>' };

		/// <summary>
		/// The address of a sender text: what stands inside the last &lt;...&gt; of
		/// "\"Name\" &lt;user@host&gt;", else the first word holding an '@'; "" when there is none.
		/// </summary>
		public static string extractAdress( string text )
		{
			if ( text == null )
			{
				return null;
			}
			int open = text.LastIndexOf( '<' );
			int close = open < 0 ? -1 : text.IndexOf( '>', open );
			if ( close > open )
			{
				return text.Substring( open + 1, close - open - 1 ).Trim();
			}
			foreach ( string word in text.Split( separators ) )
			{
				if ( word.IndexOf( '@' ) >= 0 )
				{
					return word;
				}
			}
			return "";
		}
	}
}
