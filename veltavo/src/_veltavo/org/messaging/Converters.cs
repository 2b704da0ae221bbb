using System.Globalization;
using System.Text;

namespace _veltavo.org.messaging
{
	public class Converters
	{
		/// <summary>
		/// Brings header text to 7-bit ASCII: accented letters lose their accents ("Jürgen"
		/// becomes "Jurgen"), any other non-ASCII character becomes '?'. Null stays null.
		/// </summary>
		public static string NonInternetASCIIToASCII( string text )
		{
			if ( text == null )
			{
				return null;
			}
			StringBuilder result = new StringBuilder( text.Length );
			foreach ( char c in text.Normalize( NormalizationForm.FormD ) )
			{
				if ( c < 128 )
				{
					result.Append( c );
				}
				else if ( CharUnicodeInfo.GetUnicodeCategory( c ) != UnicodeCategory.NonSpacingMark )
				{
					result.Append( '?' );
				}
			}
			return result.ToString();
		}
	}
}
