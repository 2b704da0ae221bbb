using System;
using Perst;

namespace renraVia.org.JMController.database { 	

	/// <summary>
	/// Summary description for TokenCount.
	/// TokenCount is a 1:1 table where each row defines one token
	/// with occurrences of this token in good and bad messages.
	/// </summary>
	/// <remarks>
	/// Version 6.1.4 no change
	/// </remarks>
	[Serializable]
	public class TokenCount : Persistent
	{		 
		  
		internal int _numOfBadMsg;
		internal int _numOfGoodMsg;

		public TokenCount()
		{
			_numOfBadMsg=0;
			_numOfGoodMsg=0;
		}

		/// <summary>
		/// The parameter order is bad then good, the reverse of the Good and Bad properties.
		/// </summary>
		protected internal TokenCount(int numOfBadMsg,int numOfGoodMsg) {
			_numOfBadMsg=numOfBadMsg;
			_numOfGoodMsg=numOfGoodMsg;

		}

		public int Good{
			get{return _numOfGoodMsg;}
		}

		public int Bad{
			get{return _numOfBadMsg;}
		}

		public int Count {

			get{return _numOfGoodMsg+_numOfBadMsg;}

		}

		/// <summary>
		/// Decrements are skipped at zero, so forgetting more messages than were learned leaves the
		/// count at zero rather than going negative.
		/// </summary>
		public virtual void GoodMINUS(){

			if(_numOfGoodMsg > 0){
				_numOfGoodMsg--;
				// Modify() marks the object dirty so Perst writes the new count on the next
				// commit.
				Modify();
			}

		}
		/// <summary>
		/// Subtracting more than the current value leaves the count at zero.
		/// </summary>
		public virtual void GoodMINUS(int i){
			if(_numOfGoodMsg > 0){
				_numOfGoodMsg-=Math.Min(i, _numOfGoodMsg);
				Modify();
			}

		}

		public virtual void BadMINUS(){
			if(_numOfBadMsg > 0){
				_numOfBadMsg--;	
				Modify();
			}
		}
		public virtual void BadMINUS(int i){
			if(_numOfBadMsg > 0){
				_numOfBadMsg-=Math.Min(i, _numOfBadMsg);	
				Modify();
			}
		}
		public virtual void BadPLUS(){
			_numOfBadMsg++;
			Modify();

		}
		public virtual void BadPLUS(int i){
			_numOfBadMsg=_numOfBadMsg+i;
			Modify();

		}
		public virtual void GoodPLUS(){
			_numOfGoodMsg++;
			Modify();

		}
		public virtual void GoodPLUS(int i){
			_numOfGoodMsg=_numOfGoodMsg+i;
			Modify();

		}
		public override String ToString() 
		{
			return "good="+_numOfGoodMsg+" bad="+_numOfBadMsg;
		}

		/// <summary>
		/// Reset does not call Modify(), so the cleared counts are not marked for storage by this
		/// call.
		/// </summary>
		internal void Reset() {
			_numOfGoodMsg =  0;
			_numOfBadMsg = 0;

		}

	}
}	
