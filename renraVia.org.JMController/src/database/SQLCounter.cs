/*
 * Keeps good and bad message counts in memory like its base class. Each change is also written to
 * the SQLManager as a signed delta, using the user ID and the good or bad name given at
 * construction, instead of marking a persistent object modified.
 */
using System;
using renraVia.org.JMController.database;

namespace renraVia.org.JMController.database {

	/// <summary>
	/// Summary description for SQLCounter.
	/// </summary>
	/// <remarks>
	/// Version 6.1.4 no change
	/// </remarks>
	public class SQLCounter : TokenCount
	{
		private SQLManager _db;
		private	int _userID;
		private string _Tgood;
		private  string _Tbad;
		/// <summary>
		/// The base constructor takes the bad count first, so numOfBadMsg is passed before
		/// numOfGoodMsg.
		/// </summary>
		protected internal SQLCounter(SQLManager db,int userID,string good,string bad,int numOfGoodMsg,int numOfBadMsg):base(numOfBadMsg,numOfGoodMsg)
		{
			_db=db;
			_userID=userID;
			_Tgood=good;
			_Tbad=bad;
		}
		public override void GoodMINUS(){

			// When the count is already zero, neither the count nor the database changes.
			if(_numOfGoodMsg > 0){
				_numOfGoodMsg--;
				_db.UpdateCounter(_userID,-1,_Tgood);
			}
			
		}
		public override void GoodMINUS(int i){
			if(_numOfGoodMsg > 0){
				_numOfGoodMsg-=i;
				_db.UpdateCounter(_userID,-i,_Tgood);
			}

		}
		public override void BadMINUS(){
			if(_numOfBadMsg > 0){
				_numOfBadMsg--;	
				_db.UpdateCounter(_userID,-1,_Tbad);
			}
		}
		public override void BadMINUS(int i){
			if(_numOfBadMsg > 0){
				_numOfBadMsg-=i;	
				_db.UpdateCounter(_userID,-i,_Tbad);
			}
		}
		/// <summary>
		/// Increments have no guard, and each call issues exactly one UpdateCounter with the same
		/// delta.
		/// </summary>
		public override void BadPLUS(){
			_numOfBadMsg++;
			_db.UpdateCounter(_userID,1,_Tbad);

		}
		public override void BadPLUS(int i){
			_numOfBadMsg=_numOfBadMsg+i;
			_db.UpdateCounter(_userID,i,_Tbad);

		}
		public override void GoodPLUS(){
			_numOfGoodMsg++;
			_db.UpdateCounter(_userID,1,_Tgood);

		}
		public override void GoodPLUS(int i){
			_numOfGoodMsg=_numOfGoodMsg+i;
			_db.UpdateCounter(_userID,i,_Tgood);

		}
		
	}
  
}
