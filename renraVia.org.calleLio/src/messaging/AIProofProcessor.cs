using System;
using System.Collections;
using renraVia.org.JMController;
using renraVia.org.JMController.database;

using _veltavo.org.messaging;
using _veltavo.org.util;

namespace renraVia.org.calleLio.messaging
{
	/// <summary>
	/// Classifies every message in the good and junk folders and collects the misjudged and
	/// uncertain ones; GhostFolder entries are skipped everywhere.
	/// </summary>
	public class AIProofProcessor : AbstractListProcessor
	{
		public event OnProgress OnMakeProgress = null;

		/// <summary>
		/// will be invoked when an error has been detected
		/// </summary>
		public event OnProofDiscrepancy OnError = null;

		/// <summary>
		/// will be invoked after a message has been classifyed
		/// </summary>
		public event DoMessageClassifyed OnMessageClassifyed = null;

		private IList _goodFolders;
		private IList _junkFolders;

		/// <summary>
		/// Junk-folder messages that were not classed as junk.
		/// </summary>
		private ArrayList _notRecognized;
		/// <summary>
		/// Good-folder messages that were classed as JUNK.
		/// </summary>
		private ArrayList _wrongClassified;
		private ArrayList _uncertain;


		

		private object _proofSemaphore = new object ();

		private static Logger _debugInfo = null;

		private static Logger LogDebugInfo
		{
			get 
			{
				if (_debugInfo == null)
				{
					_debugInfo = new Logger ("AIProof.txt", Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData) + @"\renravia\");
				}
				return _debugInfo;
			}	
			
		}



		private jcConsole _con = null;

		private Folder _folder = null; 

		/// <summary>
		/// Create a AIProofer
		/// </summary>
		public AIProofProcessor (IList goodFolders, IList junkFolders,   jcConsole con, JunkMessagesController theMessagesAI) : base (theMessagesAI)
		{
			_con = con;
			_goodFolders = goodFolders;
			_junkFolders = junkFolders;

			_notRecognized = new ArrayList ();
			_wrongClassified = new ArrayList ();
			_uncertain = new ArrayList ();
		}


		protected override void process ()
		{
			// Misjudged messages are copied into the folder picked here; when none is picked they
			// are only listed.
			_folder = _con.getSession ().pick ();

			Logger.log ("Start AIProofProcessor");
			currentTotal = 0;

			// The grand total must be known before the first progress report so the overall bar
			// has a maximum.
			calculateTotal ();
			try
			{
				foreach (Folder f in _goodFolders)
				{
					if ( !(f is GhostFolder) )
					{
						proofFolder (f, mood.Good);
					}

				}
			
			

				foreach (Folder f in _junkFolders)
				{
					if ( !(f is GhostFolder) )
					{
						proofFolder (f, mood.Bad);
					}
				}
			}
			catch (Exception e)
			{
				Logger.log ("AIProofer ",e);
				throw;
			}
			Logger.log ("Finish AIProofProcessor");
		}
	
		private int currentTotal = 0;
		private int maxTotal = 0;

		private void calculateTotal ()
		{
			maxTotal = 0;
			
			foreach (Folder f in _goodFolders)
			{
				if ( !(f is GhostFolder) )
				{
					maxTotal += f.Count;
				}
			}

			foreach (Folder f in _junkFolders)
			{
				if ( !(f is GhostFolder) )
				{
					maxTotal += f.Count;
				}
			}
		}

		private void proofMessagesBelonging (mood type, ClassifiedMessage cm)
		{
			if (cm == null) return;
			// The lists are shared with the getters, so additions are made under the lock.
			lock (_proofSemaphore) 
			{
				LogDebugInfo.logText ( "p= "+cm.Propability+" good= "+ type);

				// Uncertain, PossibleGood and PossibleJunk all count as uncertain here, so this branch
				// runs first and the PossibleGood and Uncertain tests below can never match; only Good
				// reaches the next branch.
				if (cm.Class == MessageClass.Uncertain || cm.Class == MessageClass.PossibleGood || cm.Class == MessageClass.PossibleJunk)
				{
					_uncertain.Add (cm);
					if (_folder != null)
						cm.Message.CopyTo (_folder);
					if (OnError != null)
						OnError ();
					return;
				}

				// A message the classifier leans towards good is only an error when it came from a
				// junk folder.
				if (cm.Class == MessageClass.Good || cm.Class == MessageClass.PossibleGood || cm.Class == MessageClass.Uncertain)
				{
					if (type == mood.Bad)
					{
						_notRecognized.Add (cm);
						if (_folder != null)
							cm.Message.CopyTo (_folder);
						if (OnError != null)
							OnError ();
					}
					return;
				}

				// A JUNK verdict is only an error for a message from a good folder; any other
				// class falls through and is not recorded.
				if (cm.Class == MessageClass.Junk)
				{
					if (type == mood.Good)
					{
						_wrongClassified.Add (cm);
						if (_folder != null)
							cm.Message.CopyTo (_folder);
						if (OnError != null)
							OnError ();
					}
					return;
				}

			}
		}

		/// <summary>
		/// proof every Message in a folder
		/// </summary>
		public void proofFolder (Folder f, mood type)
		{

			int current = 0;
			int max = f.Count;
			foreach (Message message in f)
			{
				// On cancel the loop stops, but the final progress report after it is still sent.
				if (hasCanceleled ()) break;
				ClassifiedMessage cm = JMC.classifyMessage (message, ClassifyMethod.BNR);
				if (OnMessageClassifyed != null)
					OnMessageClassifyed (type, currentTotal, cm);
				proofMessagesBelonging (type, cm);
				// Progress is reported every ten messages and once more after the loop, so a
				// folder of 25 reports at 0, 10, 20 and 25.
				if ( (current%10)==0 && OnMakeProgress != null)
				{
					OnMakeProgress (1, current, max, currentTotal, maxTotal, f.FullName);
				}
				current++;
				currentTotal++;
			}
			if (OnMakeProgress != null)
				OnMakeProgress (1, current, max, currentTotal, maxTotal, f.FullName);
		}

		/// <summary>
		/// the uncertain messages that might be junk
		/// </summary>
		public ArrayList getPossibleJunk ()
		{
			ArrayList result = new ArrayList ();
			// Only uncertain messages of class PossibleJunk are returned; the list is built fresh on each
			// call.
			lock (_proofSemaphore)
			{
				foreach (ClassifiedMessage cm in _uncertain)
				{
					if ( cm.Class == MessageClass.PossibleJunk)
						result.Add (cm);
				}
			}
			
			return result;
		}

		/// <summary>
		/// the uncertain messages that might be good
		/// </summary>
		public ArrayList getPossibleGood ()
		{
			ArrayList result = new ArrayList ();
			lock (_proofSemaphore)
			{
				foreach (ClassifiedMessage cm in _uncertain)
				{
					if ( cm.Class == MessageClass.PossibleGood)
						result.Add (cm);
				}
			}
			return result;
		}

		/// <summary>
		/// these Messages where not recognized as JUNK.
		/// </summary>
		public ArrayList getNotRecognizedList ()
		{
			// Returns a copy, so callers can go through it while the proof adds to the list.
			lock (_proofSemaphore)
			{
				return (ArrayList) _notRecognized.Clone ();
			}
		}

		public void removeNotRecognizedList (ClassifiedMessage cm)
		{
			lock (_proofSemaphore)
			{
				_notRecognized.Remove (cm);
			}
		}

		/// <summary>
		/// these messages have been wrongly classifyed as Junk
		/// </summary>
		public ArrayList getWrongClassifiedList ()
		{
			lock (_proofSemaphore)
			{
				return (ArrayList) _wrongClassified.Clone ();
			}
		}

		public void removeWrongClassifiedList (ClassifiedMessage cm)
		{
			lock (_proofSemaphore)
			{
				_wrongClassified.Remove (cm);
			}
		}

		/// <summary>
		/// the uncertain messages whose class is unknown
		/// </summary>
		public ArrayList getUncertainList ()
		{
			ArrayList result = new ArrayList ();
			lock (_proofSemaphore)
			{
				foreach (ClassifiedMessage cm in _uncertain)
				{
					if ( cm.Class == MessageClass.Uncertain)
						result.Add (cm);
				}
			}
			return result;
		}
	}
}
