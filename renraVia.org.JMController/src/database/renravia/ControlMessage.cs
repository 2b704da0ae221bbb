/*
 * Persistent record of a message's learned mood, its creation time, and the level and setting data
 * of its tokenizer type. These are stored as plain ints and ticks and converted back through the
 * properties.
 */
using System;
using Perst;
using renraVia.org.JMController.analysing;

namespace renraVia.org.JMController.database.renravia {
	[Serializable]
	public class ControlMessage : Persistent {
		 
		internal int _type;
		internal long _creationTime;
		internal int _level;
		internal int _tokenizerTypeData;

		public ControlMessage(){
		}
		protected internal ControlMessage(mood aType){
			_type = (int)aType;
			_creationTime = DateTime.Now.Ticks;
		}

		protected internal ControlMessage(mood aType,TokenizerType tokenizerType):this(aType){
			_level = (int)tokenizerType.Level;
			_tokenizerTypeData = tokenizerType.AnalyzerSettingData;

		}
		public mood Type {
			get{return (mood)_type;}
		}
		public classifying.TokenLevel Level{
			get{return (classifying.TokenLevel)_level;}
		}
		public int TokenizerTypeData{
			get{return _tokenizerTypeData;}
		}
		public DateTime CreationTime {

			// Rebuilds the local time captured as DateTime.Now ticks when the record was created.
			get{return new DateTime(_creationTime);}

		}
	}
}
