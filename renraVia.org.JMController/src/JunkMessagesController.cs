using System;
using System.Collections;
using _veltavo.org.messaging;
using _veltavo.org.util;
using renraVia.org.JMController.analysing;
using renraVia.org.JMController.blockList;
using renraVia.org.JMController.classifying;
using renraVia.org.JMController.compute;
using renraVia.org.JMController.database;
using renraVia.org.JMController.features;

namespace renraVia.org.JMController
{
	/// <summary>
	/// Classifies messages against the token database of the connection and learns or forgets
	/// them as good or junk.
	/// </summary>
	public class JunkMessagesController
	{
		public const string BAYESIAN = "Bayesian";

		/// <summary>
		/// Upper probability bounds of Good, PossibleGood, Uncertain and PossibleJunk; above is Junk.
		/// </summary>
		public const double GOOD = 0.1;
		public const double POSSIBLEGOOD = 0.4;
		public const double UNCERTAIN = 0.6;
		public const double POSSIBLEJUNK = 0.9;

		/// <summary>
		/// How many of the most telling tokens decide, and (FULL) how many when that is uncertain.
		/// </summary>
		public const int INTERESTING = 15;
		public const int INTERESTING_FULL = 45;

		/// <summary>
		/// FULL looks at more tokens while the probability is between 30:70 and 70:30.
		/// </summary>
		public const double FULL_UNCERTAIN = 0.3;

		private JCConnection _connection;
		private Calculator _calculator;
		private string _algorithmName;
		private BlockListManager _blockList;
		private IList _features = new ArrayList();
		private featureEarlyPropabState _featureState = featureEarlyPropabState.createStateFor(0);
		private bool _useDoubleTokens;
		private bool _useTokenDegenerator;
		private bool _useBNR;
		private bool _useFeatures = true;

		/// <summary>
		/// Only the Bayesian algorithm exists; any other name falls back to it.
		/// </summary>
		public JunkMessagesController(JCConnection connection, string algorithmName)
		{
			_connection = connection;
			if(algorithmName != null && algorithmName.Length > 0 && !BAYESIAN.Equals(algorithmName))
				Logger.log("JunkMessagesController: unknown algorithm " + algorithmName + ", using " + BAYESIAN);
			_calculator = new BayesianCalculator();
			_algorithmName = BAYESIAN;

			_features.Add(new SenderMatcher(new IsMostlyNumbers(), null));
			ContainsWord unsubscribe = new ContainsWord("unsubscribe");
			unsubscribe.CaseSensitive = false;
			_features.Add(new BodyMatcher(unsubscribe));
		}

		#region settings
		public string AlgorithmName
		{
			get{ return _algorithmName; }
		}

		public bool UseDoubleTokens
		{
			get{ return _useDoubleTokens; }
			set{ _useDoubleTokens = value; }
		}

		public bool UseTokenDegenerator
		{
			get{ return _useTokenDegenerator; }
			set{ _useTokenDegenerator = value; }
		}

		public bool UseBNR
		{
			get{ return _useBNR; }
			set{ _useBNR = value; }
		}

		public bool UseFeatures
		{
			get{ return _useFeatures; }
			set{ _useFeatures = value; }
		}

		public TokenizerType AnalyzerSettings
		{
			get{ return new TokenizerType(_useDoubleTokens, _useTokenDegenerator, _useBNR, _useFeatures); }
		}

		public void setBlockList(BlockListManager blockList)
		{
			_blockList = blockList;
		}

		public int FeaturesCount
		{
			get{ return _features.Count; }
		}

		/// <summary>
		/// Name of the early probability state of the features, which follows the training status.
		/// </summary>
		public string FeatuteState
		{
			get{ return _featureState.Name; }
		}
		#endregion

		#region database
		private JCDatabase Database
		{
			get
			{
				if(!_connection.isOpen)
					throw new InvalidOperationException("The RenraVia database is not open!");
				return _connection.Database;
			}
		}

		public bool IsOpen
		{
			get{ return _connection.isOpen; }
		}

		public int GoodMessagesCount
		{
			get{ return _connection.isOpen ? _connection.Database.GoodMessageCount : 0; }
		}

		public int JunkMessagesCount
		{
			get{ return _connection.isOpen ? _connection.Database.BadMessagesCount : 0; }
		}

		public int TokenCount
		{
			get{ return Database.TokenCount; }
		}

		public int SingleTokens
		{
			get{ return _connection.isOpen ? _connection.Database.SingleTokens : -1; }
		}

		public int DoubleTokens
		{
			get{ return _connection.isOpen ? _connection.Database.DoubleTokens : -1; }
		}

		public string DatabaseDispalName
		{
			get{ return _connection.isOpen ? _connection.Database.DatabaseDispalName : ""; }
		}

		public string DatabaseInstance
		{
			get{ return _connection.isOpen ? _connection.Database.DatabaseInstance : ""; }
		}

		/// <summary>
		/// The training status from 0 to 1, 1 - 1/n for n messages of the smaller class: one
		/// good and one junk message give 0, ten of each 0.9.
		/// </summary>
		public double AIStatus
		{
			get
			{
				int n = Math.Min(GoodMessagesCount, JunkMessagesCount);
				if(n < 1)
					return 0;
				return MathEx.CalculatePrecisionOf(n);
			}
		}

		public void Commit()
		{
			Database.Commit();
		}
		#endregion

		#region classify
		/// <summary>
		/// Tokenizes the message and, unless only PARSEONLY, rates it: the most telling tokens
		/// give the probability, the probability the class; a sender on the white list makes it
		/// Good, on the black list Junk.
		/// </summary>
		public ClassifiedMessage classifyMessage(Message aMessage, ClassifyMethod method)
		{
			featureEarlyPropabState state = featureEarlyPropabState.createStateFor(AIStatus);
			if(state.Name != _featureState.Name)
				_featureState.applyNewState(state);
			ArrayList hrefs = new ArrayList();
			Tokenizer tokenizer = new Tokenizer(AnalyzerSettings, _features, _featureState);
			analyseResult result = new analyseResult(tokenizer.tokenize(aMessage, hrefs));
			result.HREFS = hrefs;
			ClassifiedMessage cm = new ClassifiedMessage(aMessage, result);
			if(method == ClassifyMethod.PARSEONLY)
				return cm;

			lock(this)
			{
				JCDatabase db = Database;
				db.query(result.AllTokens, false);
				Hashtable noise = _useBNR ? Tokenizer.findBNRNoise(result.AllTokens) : new Hashtable();
				IList final = interestingTokens(result.AllTokens, INTERESTING, noise);
				double probability = _calculator.compute(final);
				if(method == ClassifyMethod.FULL && probability > FULL_UNCERTAIN && probability < 1 - FULL_UNCERTAIN)
				{
					final = interestingTokens(result.AllTokens, INTERESTING_FULL, noise);
					probability = _calculator.compute(final);
				}
				result.setPropability(probability);
				result.setFinalTokens(final);
			}
			cm.Class = classOf(cm.Propability);
			if(_blockList != null)
			{
				if(_blockList.White != null && _blockList.White.isEnlisted(aMessage))
				{
					cm.IsInBlockList = BlockListType.whiteList;
					cm.Class = MessageClass.Good;
				}
				else if(_blockList.Black != null && _blockList.Black.isEnlisted(aMessage))
				{
					cm.IsInBlockList = BlockListType.blackList;
					cm.Class = MessageClass.Junk;
				}
			}
			return cm;
		}

		/// <summary>
		/// The most telling tokens without the BNR noise (words inconsistent with their neighbours).
		/// BNR only judges while classifying; learn and forget take the message's own tokens.
		/// </summary>
		private static IList interestingTokens(ClassifyerMatrix tokens, int max, Hashtable noise)
		{
			ArrayList ret = new ArrayList();
			foreach(classifyer token in tokens)
			{
				if(ret.Count >= max || token.Polarity == 0)
					break;
				if(!noise.ContainsKey(token))
					ret.Add(token);
			}
			return ret;
		}

		private static MessageClass classOf(double probability)
		{
			if(probability <= GOOD)
				return MessageClass.Good;
			if(probability <= POSSIBLEGOOD)
				return MessageClass.PossibleGood;
			if(probability < UNCERTAIN)
				return MessageClass.Uncertain;
			if(probability < POSSIBLEJUNK)
				return MessageClass.PossibleJunk;
			return MessageClass.Junk;
		}
		#endregion

		#region learn
		/// <summary>
		/// The mood a message was learned with, Unknown when never learned.
		/// </summary>
		public mood IsMessageTrained(Message aMessage)
		{
			return Database.IsMessageKnown(aMessage);
		}

		public bool learnGood(ClassifiedMessage aMessage)
		{
			return learn(aMessage, mood.Good);
		}

		public bool learnJunk(ClassifiedMessage aMessage)
		{
			return learn(aMessage, mood.Bad);
		}

		/// <summary>
		/// Learns the tokens of the message with the mood; a message learned with the other mood
		/// is forgotten first. Returns false when it was already learned with this mood.
		/// </summary>
		private bool learn(ClassifiedMessage aMessage, mood learnMood)
		{
			lock(this)
			{
				JCDatabase db = Database;
				mood known = db.IsMessageKnown(aMessage.Message);
				if(known == learnMood)
					return false;
				if(known == mood.Good || known == mood.Bad)
					forget(db, aMessage, known);
				db.startLearning(learnMood);
				db.learnBatch(aMessage.Tokens, 1);
				db.learned();
				db.RegisterMessageHash(aMessage.Message.GetSHA1(), learnMood, AnalyzerSettings);
				return true;
			}
		}

		/// <summary>
		/// Takes a learned message out of the database again. Returns false when it was not learned.
		/// </summary>
		public bool forget(ClassifiedMessage aMessage)
		{
			lock(this)
			{
				JCDatabase db = Database;
				mood known = db.IsMessageKnown(aMessage.Message);
				if(known != mood.Good && known != mood.Bad)
					return false;
				forget(db, aMessage, known);
				return true;
			}
		}

		private void forget(JCDatabase db, ClassifiedMessage aMessage, mood known)
		{
			db.startLearning(known);
			db.forgetBatch(aMessage.Tokens, 1);
			db.doForget();
			db.UnRegisterMessageHash(aMessage.Message.GetSHA1());
		}
		#endregion
	}
}
