/*
 * Handles a message judged as junk. It moves the message to the default spam folder when its
 * parent folder is in the ALLGOOD list, logs the subject, and passes the message to the
 * controller's learnJunk.
 */
using System;
using renraVia.org.JMController;
using renraVia.org.calleLio.settings;
using _veltavo.org.util;
using _veltavo.org.messaging;

namespace renraVia.org.calleLio.commands {
	public class DeleteJunk : jcCommand {

		public DeleteJunk(ClassifiedMessage theMessage, SettingManager setting, JunkMessagesController aI) : base(theMessage, setting, aI) {}

		public override void execute() {
			// A message with no parent passes this test but is not moved. When _settings is null,
			// nothing is moved. Both cases are still logged and learned.
			if (_settings != null && (_theMessage.Message.Parent == null || _settings.Current[Settings.ALLGOOD].contains(_theMessage.Message.Parent))) {
				if (_theMessage.Message.Parent!=null) {
					_theMessage.Message.MoveMessage(_settings.Current.DefaultSPAM);
				}
			}
			
			Logger.log("" + _theMessage.Message.Subject + " treated as Spam ");
			
			_aI.learnJunk(_theMessage);
		}
		
		public override void undo() {
			throw new Exception("DeleteJunk : Undo not implemented!");
		}
	}
}
