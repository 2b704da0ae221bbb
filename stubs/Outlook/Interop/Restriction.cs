// Stand-in for the mail client's item filter language (the string Items.Restrict takes):
// NOT, AND, OR, parentheses and [Field] op "value" with =, <>, <, <=, >, >=.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace Microsoft.Office.Interop.Outlook
{
	internal class Restriction
	{
		private delegate bool Test( object item );

		private ArrayList _tokens = new ArrayList();
		private int _pos;
		private Test _test;

		public Restriction( string filter )
		{
			tokenize( filter );
			_test = parseOr();
			if ( _pos < _tokens.Count )
			{
				throw new ArgumentException( "Cannot parse the filter at " + _tokens[_pos] + ": " + filter );
			}
		}

		public bool Matches( object item )
		{
			return _test( item );
		}

		/// <summary>
		/// The item's property of that name, any case; an unknown name is an error, as in the client.
		/// </summary>
		public static object Field( object item, string name )
		{
			PropertyInfo p = item.GetType().GetProperty( name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase );
			if ( p == null )
			{
				throw new ArgumentException( "Unknown property [" + name + "]" );
			}
			return p.GetValue( item, null );
		}

		private void tokenize( string s )
		{
			int i = 0;
			while ( i < s.Length )
			{
				char c = s[i];
				if ( char.IsWhiteSpace( c ) )
				{
					i++;
				}
				else if ( c == '(' || c == ')' )
				{
					_tokens.Add( c.ToString() );
					i++;
				}
				else if ( c == '[' || c == '"' )
				{
					char close = c == '[' ? ']' : '"';
					int end = s.IndexOf( close, i + 1 );
					if ( end < 0 )
					{
						throw new ArgumentException( "Unclosed " + c + " in filter: " + s );
					}
					_tokens.Add( c + s.Substring( i + 1, end - i - 1 ) );
					i = end + 1;
				}
				else if ( "<>=".IndexOf( c ) >= 0 )
				{
					int start = i;
					while ( i < s.Length && "<>=".IndexOf( s[i] ) >= 0 )
					{
						i++;
					}
					_tokens.Add( s.Substring( start, i - start ) );
				}
				else
				{
					// An @SQL= filter, which Outlook accepts, throws here.
					int start = i;
					while ( i < s.Length && char.IsLetter( s[i] ) )
					{
						i++;
					}
					if ( i == start )
					{
						throw new ArgumentException( "Unexpected " + c + " in filter: " + s );
					}
					_tokens.Add( s.Substring( start, i - start ).ToUpper() );
				}
			}
		}

		private string peek()
		{
			return _pos < _tokens.Count ? (string) _tokens[_pos] : "";
		}

		private string next()
		{
			string t = peek();
			if ( _pos >= _tokens.Count )
			{
				throw new ArgumentException( "The filter ends too early" );
			}
			_pos++;
			return t;
		}

		private Test parseOr()
		{
			Test left = parseAnd();
			while ( peek() == "OR" )
			{
				_pos++;
				Test a = left, b = parseAnd();
				left = delegate( object item ) { return a( item ) || b( item ); };
			}
			return left;
		}

		private Test parseAnd()
		{
			Test left = parseNot();
			while ( peek() == "AND" )
			{
				_pos++;
				Test a = left, b = parseNot();
				left = delegate( object item ) { return a( item ) && b( item ); };
			}
			return left;
		}

		private Test parseNot()
		{
			string t = next();
			if ( t == "NOT" )
			{
				Test inner = parseNot();
				return delegate( object item ) { return !inner( item ); };
			}
			if ( t == "(" )
			{
				Test inner = parseOr();
				if ( next() != ")" )
				{
					throw new ArgumentException( "Missing ) in filter" );
				}
				return inner;
			}
			if ( !t.StartsWith( "[" ) )
			{
				throw new ArgumentException( "Expected [Field] in filter, found " + t );
			}
			string field = t.Substring( 1 );
			string op = next();
			string value = next();
			if ( !value.StartsWith( "\"" ) )
			{
				throw new ArgumentException( "Expected \"value\" in filter, found " + value );
			}
			value = value.Substring( 1 );
			if ( Array.IndexOf( new string[] { "=", "<>", "<", "<=", ">", ">=" }, op ) < 0 )
			{
				throw new ArgumentException( "Unknown operator " + op );
			}
			return delegate( object item ) { return compare( Field( item, field ), value, op ); };
		}

		private static bool compare( object fieldValue, string value, string op )
		{
			int c;
			if ( fieldValue is DateTime )
			{
				DateTime d = (DateTime) fieldValue;
				// The client compares times to the minute.
				d = new DateTime( d.Ticks - d.Ticks % TimeSpan.TicksPerMinute );
				c = d.CompareTo( parseDate( value ) );
			}
			else if ( fieldValue is bool )
			{
				c = ( (bool) fieldValue ).CompareTo( value == "1" || string.Compare( value, "true", true ) == 0 );
			}
			else if ( fieldValue is int )
			{
				c = ( (int) fieldValue ).CompareTo( int.Parse( value ) );
			}
			else
			{
				c = string.Compare( fieldValue == null ? "" : fieldValue.ToString(), value, true );
			}
			switch ( op )
			{
				case "=": return c == 0;
				case "<>": return c != 0;
				case "<": return c < 0;
				case "<=": return c <= 0;
				case ">": return c > 0;
				default: return c >= 0;
			}
		}

		private static DateTime parseDate( string value )
		{
			// Like the client, dates are read in the user's locale.
			return DateTime.Parse( value, CultureInfo.CurrentCulture );
		}
	}
}
