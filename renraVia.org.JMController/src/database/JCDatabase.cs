using System;
using System.Collections.Specialized;
using System.ComponentModel;
using renraVia.org.JMController.classifying;
using _veltavo.org.messaging;
using _veltavo.org.util;
using renraVia.org.JMController.analysing;


namespace renraVia.org.JMController.database {
	/// <summary>
	/// Summary description for JCDatabase.
	/// </summary>
	public abstract class JCDatabase : System.Windows.Forms.Control {

		protected System.Windows.Forms.OpenFileDialog openFileDialog1;
		protected System.Windows.Forms.SaveFileDialog saveFileDialog1;
		/// <summary>
		/// Stays Idle until startLearning, and learned and doForget set it back to Idle.
		/// </summary>
		protected mood _learningMood = mood.Idle;
		protected TokenCount _messageCount = new TokenCount();
		protected ConnectionInfo _DBConfig;
		protected string _user;
		private StringDictionary properties = new StringDictionary();
		private double dbPrecicion = double.NaN;
		private int lastCount =0;
		private int rountAt = 100;
		private int digits = 2;

		protected JCDatabase(){
			InitializeComponent();
		}

		public StringDictionary Properties{
			get{return this.properties;}
			set{this.properties = value;}
		}

		protected internal JCConnectionState openDB(ConnectionInfo config){
			_DBConfig = config;
			return openDBImpl(config);
		}

		/**
		 * Sets the current user.
		 */
		public virtual void registerUser(string userName,object data){
			_user=userName;
		}
		
		/// <summary>
		/// Is the database valid ?
		/// it means: correct structure and database version.
		/// </summary>
		public abstract bool IsDatabaseValid{
			get;
		}
        
		public abstract Version DATABASE_VERSION{
			get;

		}


		public abstract string OPEN_DATABASE_VERSION{
			get;
		}

		protected internal abstract void close();
		protected internal abstract ConnectionInfo showChangeDialog(ConnectionInfo config);
		protected internal abstract JCConnectionState openDBImpl(ConnectionInfo config);

		public abstract void Commit();

		/// <summary>
		/// The message counts are cleared even if creating the database fails.
		/// </summary>
		public bool createNewDatabase(){
			bool val = createNewDatabaseImp();
			_messageCount.Reset();
			return val;
		}
		protected abstract bool createNewDatabaseImp();
		
		protected void InitNewDatabaseData(){
			SetSystemProperty("CREATION", ""+DateTime.Now);
			SetSystemProperty("CREATIONBY", Environment.UserDomainName + "." +Environment.UserName );
		}

		public abstract bool deleteTrainingData();
		public abstract void backupDatabase();
		public abstract void restoreDatabase();

		public int BadMessagesCount{
			get{return _messageCount.Bad;}
		}
		public int GoodMessageCount{
			get{return _messageCount.Good;}
		}
		public int Count {
			get{return _messageCount.Good+_messageCount.Bad;}
		}
		public abstract int SingleTokens{
			get;
		}
		public abstract int DoubleTokens{
			get;
		}
		public abstract string DatabaseDispalName{
			get;
		}
		public abstract string DatabaseInstance{
			get;
		}
		public abstract int TokenCount{
			get;
		}
		public abstract string GetPropery(string key);
		public abstract void SetProperty(string key,string avalue);
		public abstract string GetSystemPropery(string key);
		public abstract void SetSystemProperty(string key,string avalue);

		/// <summary>
		/// Returns the mood a message has been learned with or null if it is unknown.
		/// </summary>
		/// <param name="message"></param>
		/// <returns>enum Mood or null</returns>
		/// <remarks>
		/// Because we use hash codes, there is an very small possibility for wrong results
		/// The trainer also checks if the message has been learned. If the database is working right
		/// there is no need for a check here.
		/// </remarks>
		public abstract mood IsMessageKnown(Message message);

		/// <summary>
		/// Registers a message hash code after learning the mood. 
		/// </summary>
		/// <param name="messageHash"></param>
		/// <param name="type"></param>
		public abstract void RegisterMessageHash(string messageHash,mood type,TokenizerType tokenizerType);

		/// <summary>
		/// Unregisters a message hash code. It is obsoleted if it has another hash code
		/// than the registered one because we take only four bytes. Then its possible that there is another
		/// hash on that position that will be updated.
		/// </summary>
		/// <param name="messageHash"></param>
		public abstract void UnRegisterMessageHash(string messageHash);

		/// <summary>
		/// learns a big junk of data the it is not only adding to the serrent datatbase mood
		/// must be set correctly
		/// </summary>
		/// <param name="theTokens"></param>
		/// <param name="numAppearence"></param>
		public abstract void learnBatch(ClassifyerMatrix theTokens, int numAppearence);

		/// <summary>
		/// Forgets a big junk of data the it is not only adding to the serrent datatbase mood
		/// must be set correctly
		/// </summary>
		/// <param name="theTokens"></param>
		/// <param name="numAppearence"></param>
		public abstract void forgetBatch(ClassifyerMatrix theTokens, int numAppearence);

		public abstract ClassifyerMatrix query(ClassifyerMatrix theTokens, bool calculateAll);

		/// <summary>
		/// Starts the learning session. This method is NOT thread safe ! Only one message may be learned at a time.
		/// It is only secured that we don´t forget or learn the same message multiple times. Learning multiple messages
		/// mixes them up !
		/// </summary>
		/// <param name="learnmood"></param>
		public void startLearning(mood learnmood){
			 _learningMood = learnmood;
		}

		public virtual void doForget()
		{
			lock(this){
				// Any mood other than Good, including Idle, is counted as bad.
				if( _learningMood == mood.Good){
					if (GoodMessageCount>0)
						_messageCount.GoodMINUS();
				}else{
					if (BadMessagesCount>0)
						_messageCount.BadMINUS();
				}
				_learningMood = mood.Idle;
			}

		}

		public virtual void learned(){
			lock(this){
				if( _learningMood == mood.Good){
					_messageCount.GoodPLUS();
				}else{
					_messageCount.BadPLUS();
				}
				_learningMood = mood.Idle;
			}
		}

		/// <summary>
		/// The precision is recomputed on the first call and after more than 100 new messages. For
		/// example, with 250 messages digits becomes 3, and the value is clamped to the range from
		/// 1 minus precision to precision, then rounded to that many significant digits.
		/// </summary>
		public double roundToDatabasePrecision(double value){
			int newMessages = this.Count - this.lastCount;
			if(dbPrecicion.Equals(double.NaN) || newMessages>100)
			{
				this.lastCount = this.Count;
				if( this.lastCount > 100){
					digits = (int)(Math.Log10( Count ) + 1);
					this.rountAt = (int)Math.Pow(10.0,(double)digits);
				}
				// The precision is never below 0.9 before rounding.
				this.dbPrecicion = Math.Round(Math.Max( MathEx.CalculatePrecisionOf( (double)Count ),0.9),digits);
			}

			double clamped = Math.Max(1.0d-dbPrecicion , Math.Min(dbPrecicion, value));
			return MathEx.RoundSignificantDigits(clamped,digits);
		}

		protected internal classifyer calculateClassifyerPropability(TokenCount rec, classifyer token){
			// A token with no stored counts keeps whatever calculation it already had.
			if(rec == null){
				return token;
			}
			
			double probability = calculateProbability(rec,token.BIAS,token.PRECISION,token.HapaxProbability);

			probability = roundToDatabasePrecision(probability);

			token.Calculation = new ClassifyerProbability(probability,rec);
			return token;
		}
		protected internal  double calculateProbability(TokenCount rec, int BIAS,double precision,double earlyProbability){
			return calculateProbabilityRobinson(rec,BIAS,precision,earlyProbability);
		}

		/// <summary>
		/// calculates the probability after Robinson
		/// </summary>
		protected internal double  calculateProbabilityRobinson(TokenCount rec, int BIAS, double precision,  double earlyProbability)
		{
			double s = 0.10;  
			double n = (double)rec.Count;  
			double grahamProbabilty = calculateGrahamProbability(rec,BIAS,precision,earlyProbability);
			// A token seen more than five times in both classes uses the Graham value directly.
			// Rarer or one-sided tokens are blended toward earlyProbability with weight s = 0.1.
			// For example, n = 2 and graham = 0.99 give (0.1*early + 1.98) / 2.1.
			if (n > 5 && rec.Bad > 0 && rec.Good > 0) return grahamProbabilty;
			double val = ((s * earlyProbability) + (n * grahamProbabilty)) / (s + n);  
			return Math.Max(1.0d-precision , Math.Min(precision , val));  
		}

		protected internal  double  calculateGrahamProbability(TokenCount rec, int BIAS, double precision,  double earlyProbability)  
		{      
			double good = 0.0;
			double bad = 0.0;
			int numMessagesBad = _messageCount.Bad;
			int numMessagesGood = _messageCount.Good; 
			// Initialise
			int badBIAS = 1;
			int goodBIAS = 1;
			// A BIAS above 1 weights good counts and a BIAS below 1 weights bad counts by its
			// absolute value. A BIAS of 0 is treated as -0, so the bad counts become zero.
			if(BIAS >1)
			{
				goodBIAS = BIAS;
			}
			else
			{ 
				if(BIAS <1)
				{
					badBIAS = BIAS*(-1);
				}
			}
			// multiply out!
			good = goodBIAS* rec.Good;
			bad = badBIAS* rec.Bad;

			if(good+bad  == 0.0)
				return earlyProbability;
			else
			{
				// Calculate the probabilities
				double probBad = Math.Min(1.0 , divid(0.0, bad,numMessagesBad));
				double probGood = Math.Min(1.0 , divid(0.0, good,numMessagesGood));
				double probabilityTotal = probBad + probGood;  
				// For example, 3 of 10 bad and 1 of 20 good give 0.3 / 0.35, about 0.857, before
				// the clamp.
				return Math.Max(1.0d-precision , Math.Min(precision , probBad/probabilityTotal));

			}    
		}   

		private double divid(double byDivisionErro,double a,double b){
			if(b == 0.0)
				return byDivisionErro;
			return (a/b);
		}

		public override String ToString() 
		{
			return "good="+GoodMessageCount+" bad="+BadMessagesCount+" tokens "+this.TokenCount;
		}

		/// <summary>
		/// The cut position comes from _DBConfig.Instance but is applied to aFullPath. When no
		/// separator is found after index 0, aFullPath is returned unchanged.
		/// </summary>
		protected string getPathOnly(string aFullPath){
			string real = _DBConfig.Instance;
			int start = -1;
			for (int i = real.Length-1; i > 0; i--) {
				if ((real[i]=='\\')||(real[i]=='/')) {
					start =i;
					break;
				}
			}
			if (start <1) return aFullPath;
			
			return aFullPath.Substring(0,start);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// saveFileDialog1
			// 
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog1.DefaultExt = "*.jcdb";
			this.saveFileDialog1.Filter = "\"RenraVia Database\"|*.jcdb";
			this.openFileDialog1.DefaultExt = "*.jcdb";
			this.openFileDialog1.Filter = "\"RenraVia Database\"|*.jcdb";
			this.ResumeLayout();

		}
		protected static void log(string text){
			_veltavo.org.util.Logger.log(text);
		}

	}
}
