/*
 * Adapts an Office command bar button Click event to the program's dButtonClick delegate, passing
 * the button caption and the cancel flag through by reference.
 */
namespace _veltavo.org.messaging.OutlookGlue
{
	using Outlook=Microsoft.Office.Interop.Outlook;
	using Office=Microsoft.Office.Core;
	
	
	/// <summary>
	/// Summary description for OEventToGlueEvent.
	/// </summary>
	public class OEventToGlueEvent
	{
		private dButtonClick myEvent;
		
		public OEventToGlueEvent(dButtonClick theEvent)
		{
			myEvent = theEvent;
		}
		
		public void trigger(Office.CommandBarButton Ctrl,ref bool CancelDefault)
		{
			myEvent(Ctrl.Caption, ref CancelDefault);
		}
	}
}
