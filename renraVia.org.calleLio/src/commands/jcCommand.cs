/*
 * Abstract command base that holds the message, the setting manager and the controller for
 * subclasses, whose `execute` and `undo` carry out and reverse the action.
 */
using renraVia.org.JMController;
using renraVia.org.calleLio.settings;

namespace renraVia.org.calleLio.commands
{
    /// <summary>
    /// defines the interface of a <i>RenraVia</i>-command and its behavior.
    /// </summary>
    public abstract class jcCommand
    {
        protected ClassifiedMessage _theMessage;
        protected SettingManager _settings;
        protected JunkMessagesController _aI;

        /// <summary>
        /// Subclasses implement the action in `execute` and its reversal in `undo`.
        /// </summary>
        public abstract void execute();
        public abstract void undo();

        public jcCommand(ClassifiedMessage theMessage, SettingManager setting, JunkMessagesController aI)
        {            
            _theMessage = theMessage;
            _settings   = setting;
            _aI         = aI;
        }

        public ClassifiedMessage Message
        {
            get { return _theMessage; }
        }
    }
}
