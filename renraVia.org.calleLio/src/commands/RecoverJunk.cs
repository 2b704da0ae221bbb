using System;
using renraVia.org.JMController;
using renraVia.org.calleLio.settings;
using _veltavo.org.util;

namespace renraVia.org.calleLio.commands {
	/// <summary>
	/// The counterpart of DeleteJunk: a message in a folder of ALLBAD goes back to the default
	/// inbox, and the message is learned good.
	/// </summary>
	public class RecoverJunk : jcCommand {

		public RecoverJunk(ClassifiedMessage theMessage, SettingManager setting, JunkMessagesController aI) : base(theMessage, setting, aI) {}

		public override void execute() {
			if (_settings != null && _theMessage.Message.Parent != null && _settings.Current[Settings.ALLBAD].contains(_theMessage.Message.Parent)
				&& _settings.Current.DefaultInbox != null) {
				_theMessage.Message.MoveMessage(_settings.Current.DefaultInbox);
			}
			Logger.log("" + _theMessage.Message.Subject + " treated as Good ");
			_aI.learnGood(_theMessage);
		}

		public override void undo() {
			throw new Exception("RecoverJunk : Undo not implemented!");
		}
	}
}
