using System;
using System.Text;
using Renravel.Tiger;

namespace renraVia.org.JMController.classifying
{
	/// <summary>
	/// A token of a message: a word, word pair or feature of one message part. Until the database
	/// has calculated it, its probability is the hapax (early) probability.
	/// </summary>
	[Serializable]
	public class classifyer
	{
		/// <summary>
		/// Probability of a word never seen before; below 0.5 to avoid false positives.
		/// </summary>
		public const double HAPAX = 0.4;

		private static Tiger64 _tiger = new Tiger64();

		private TokenLevel _level;
		private TokenType _type;
		private string _name;
		private messagePart _part;
		private double _hapaxProbability;
		private ClassifyerProbability _calculation;
		private long _hash64;
		private bool _hashed;

		public classifyer(TokenLevel level, TokenType type, string name, messagePart part)
			: this(level, type, name, part, HAPAX)
		{
		}

		public classifyer(TokenLevel level, TokenType type, string name, messagePart part, double earlyProbability)
		{
			_level = level;
			_type = type;
			_name = name;
			_part = part;
			_hapaxProbability = earlyProbability;
		}

		public string Name
		{
			get{ return _name; }
		}

		public TokenLevel Level
		{
			get{ return _level; }
		}

		public TokenType Type
		{
			get{ return _type; }
		}

		public messagePart Part
		{
			get{ return _part; }
		}

		/// <summary>
		/// Part, level and type, e.g. "BODY_1_0"; the database keeps one index per category.
		/// </summary>
		public string Category
		{
			get{ return _part + "_" + (int)_level + "_" + (int)_type; }
		}

		public string IdentifyerName
		{
			get{ return _name; }
		}

		/// <summary>
		/// Graham's bias: good counts weigh twice.
		/// </summary>
		public virtual int BIAS
		{
			get{ return 2; }
		}

		public virtual double PRECISION
		{
			get{ return 0.99; }
		}

		public double HapaxProbability
		{
			get{ return _hapaxProbability; }
		}

		public void setHapaxProbability(double probability)
		{
			_hapaxProbability = probability;
		}

		public void trancateNameTo48()
		{
			if(_name.Length > 48)
			{
				_name = _name.Substring(0, 48);
				_hashed = false;
			}
		}

		public ClassifyerProbability Calculation
		{
			get{ return _calculation; }
			set{ _calculation = value; }
		}

		public bool IsCalculated
		{
			get{ return _calculation != null; }
		}

		public double Probability
		{
			get
			{
				if(_calculation == null)
					return _hapaxProbability;
				return _calculation.Probability;
			}
		}

		/// <summary>
		/// Distance from the neutral 0.5; the larger, the more the token tells.
		/// </summary>
		public double Polarity
		{
			get{ return Math.Abs(Probability - 0.5); }
		}

		public int AppearesInMessages
		{
			get
			{
				if(_calculation == null)
					return 0;
				return _calculation.Count;
			}
		}

		/// <summary>
		/// The first 8 bytes of the Tiger64 hash of category and name, the key of a hashed index.
		/// </summary>
		public long GetHash64()
		{
			if(!_hashed)
			{
				byte[] data = Encoding.UTF8.GetBytes(Category + "|" + IdentifyerName);
				lock(_tiger)
				{
					_hash64 = BitConverter.ToInt64(_tiger.ComputeHash(data), 0);
				}
				_hashed = true;
			}
			return _hash64;
		}

		public static explicit operator double(classifyer token)
		{
			return token.Probability;
		}

		public override bool Equals(object obj)
		{
			classifyer other = obj as classifyer;
			if(other == null)
				return false;
			return Category == other.Category && IdentifyerName == other.IdentifyerName;
		}

		public override int GetHashCode()
		{
			return (Category + "|" + IdentifyerName).GetHashCode();
		}

		public override string ToString()
		{
			return _name + "=" + Probability.ToString("0.####");
		}
	}
}
