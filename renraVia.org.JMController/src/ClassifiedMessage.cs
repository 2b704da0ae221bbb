using _veltavo.org.messaging;
using renraVia.org.JMController.blockList;
using renraVia.org.JMController.classifying;
using renraVia.org.JMController.compute;

namespace renraVia.org.JMController
{
	/// <summary>
	/// A message with its tokens and, unless it was only parsed, its probability, class and the
	/// tokens that decided it.
	/// </summary>
	public class ClassifiedMessage
	{
		private Message _message;
		private analyseResult _analysis;
		private MessageClass _class = MessageClass.NotClassifyed;
		private BlockListType _blockList = BlockListType.none;

		internal ClassifiedMessage(Message aMessage, analyseResult analysis)
		{
			_message = aMessage;
			_analysis = analysis;
		}

		public Message Message
		{
			get{ return _message; }
		}

		public MessageClass Class
		{
			get{ return _class; }
			internal set{ _class = value; }
		}

		/// <summary>
		/// The junk probability from 0 to 1; -1 when the message was only parsed.
		/// </summary>
		public double Propability
		{
			get{ return _analysis.Probability; }
		}

		/// <summary>
		/// The list the sender was found on; none when on neither.
		/// </summary>
		public BlockListType IsInBlockList
		{
			get{ return _blockList; }
			internal set{ _blockList = value; }
		}

		public analyseResult Analysis
		{
			get{ return _analysis; }
		}

		public ClassifyerMatrix Tokens
		{
			get{ return _analysis.AllTokens; }
		}
	}
}
