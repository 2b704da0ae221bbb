/*
 * Manages the command bar buttons the program adds to one Outlook explorer window and enables them
 * by folder. addButton deletes any control with the same caption, creates a new button, sets
 * caption and icon and routes clicks through OEventToGlueEvent. Buttons given an activation folder
 * list are grouped in _activationTable under that string. Before each folder switch, and when
 * activateActiveButtons is called, every grouped button is disabled, then those whose list matches
 * the folder's full path by the IFolderManager are enabled again. Buttons registered without a
 * list are never touched by this.
 */
namespace _veltavo.org.messaging.OutlookGlue
{
	using System;
	using System.Collections;
	using System.Drawing;
	
	using Outlook=Microsoft.Office.Interop.Outlook;
	using Office=Microsoft.Office.Core;
	
	/// <summary>
	/// Summary description for OutlookExplorer.
	/// </summary>
	public class OutlookExplorer
	{
		/// <summary>
		/// Receives every button created, whether or not it has an activation folder list.
		/// </summary>
		private ArrayList _buttons;
		private Outlook.Explorer _explorer;	
		private IFolderManager _settings;
		/// <summary>
		/// Maps an activation folder list string to an IList of buttons; buttons registered with
		/// the same string share one list.
		/// </summary>
		private Hashtable _activationTable;
		
		public OutlookExplorer(Outlook.Explorer explorer, IFolderManager settings)
		{
			_buttons = new ArrayList();
			_activationTable = new Hashtable();
			_explorer = explorer;
			_settings = settings;
			_explorer.BeforeFolderSwitch += new Outlook.ExplorerEvents_10_BeforeFolderSwitchEventHandler(_explorer_BeforeFolderSwitch);
		}
		
		
		private void registerButton(Office.CommandBarButton button, string ActivationFolderList)
		{
			if(button != null)
			{
				_buttons.Add(button);
				if(ActivationFolderList != null)
				{
					// The list is created and stored on first use of a given string, so the Add
					// lands in the table.
					IList sublist = getActivationButtons(ActivationFolderList);
					sublist.Add(button);
				}
			}
		}
		
		private IList getActivationButtons(string ActivationFolderList)
		{
			IList ret = (IList)_activationTable[ActivationFolderList];
			if(ret == null)
			{
				ret = new ArrayList();
				_activationTable.Add(ActivationFolderList, ret);
			}
			return ret;
		}

		public void resetMenuBars()
		{
			// Resets the only two bars addButton is called for by the shortcut methods, "Menu Bar"
			// and "Standard".
			Office.CommandBar cb = _explorer.CommandBars["Menu Bar"];
			cb.Reset();
			cb = _explorer.CommandBars["Standard"];
			cb.Reset();
		}

		public void Activate()
		{
			_explorer.Activate();
		}

		public void addMenuButton(object menuBarID, string caption, object image, dButtonClick clickHandler, string ActionInSettingFolder)
		{
			addButton("Menu Bar", menuBarID, caption, image, clickHandler, ActionInSettingFolder);
		}
		
		public void addStandartButton(string caption, object image, dButtonClick clickHandler, string ActionInSettingFolder)
		{
			addButton("Standard", null, caption, image, clickHandler, ActionInSettingFolder);
		}

		public void addButton(string menu, object menuBarID, string caption, object image, dButtonClick clickHandler, string ActionInSettingFolder)
		{
			object missing = System.Reflection.Missing.Value;			
			try
			{
				Office.CommandBarButton cbButton;
				Office.CommandBarControls controls = null;
				// With an id, the button goes into the popup found on the bar by that control id;
				// without one, straight into the bar's own controls.
				if(menuBarID != null)
				{	
					Office.CommandBarPopup popup = (Office.CommandBarPopup)this._explorer.CommandBars[menu].FindControl(missing, menuBarID, missing, missing, missing);
					controls = popup.Controls; 
					try
					{
						// Deleting an existing control with this caption keeps repeated calls from
						// stacking duplicates; when none exists the indexer throws and the catch
						// only logs.
						cbButton = (Office.CommandBarButton)popup.Controls[caption];
						cbButton.Delete(missing);
					}
					catch(Exception)
					{
						_veltavo.org.util.Logger.log("addMenuButton=" + caption + " at " + menu);
					}
				}
				else
				{
					Office.CommandBar bar = this._explorer.CommandBars[menu];
					controls = bar.Controls;
					try
					{
						cbButton = (Office.CommandBarButton)bar.Controls[caption];
						cbButton.Delete(missing);
					}
					catch(Exception)
					{
						_veltavo.org.util.Logger.log("addMenuButton=" + caption + " at " + menu);
					}					
				}
				
				// The button is registered before its caption and face are set, so a failure
				// further down still leaves it in the lists.
				cbButton = (Office.CommandBarButton)controls.Add(Office.MsoControlType.msoControlButton,missing, missing, missing, missing);
				registerButton(cbButton, ActionInSettingFolder);
			
				cbButton.Caption = caption;
				cbButton.Style = Office.MsoButtonStyle.msoButtonCaption;
			
				if(image != null)
				{
					cbButton.Style = Office.MsoButtonStyle.msoButtonIconAndCaption;
				
					// An Image is applied by placing it on the clipboard and pasting it as the
					// face, which replaces the clipboard contents; any other object is cast to an
					// int face id.
					if(image is System.Drawing.Image)
					{
						cbButton.CopyFace();
						System.Windows.Forms.Clipboard.SetDataObject(image);
						cbButton.PasteFace();
					}
					else
					{
					    cbButton.FaceId = (int) image;
					}
				}
				// Each button gets its own adapter, holding that button's handler.
				OEventToGlueEvent eve = new OEventToGlueEvent(clickHandler);	
				cbButton.Click += new Office._CommandBarButtonEvents_ClickEventHandler(eve.trigger);
				
				cbButton.Tag = caption + "_TAG";
				cbButton.Visible = true;
			}
			catch(Exception exc)
			{
				_veltavo.org.util.Logger.log("addMenuButton exists=" + caption + " at " + menu, exc);
			}
		}
		
		public void Dispose()
		{
		}
		
		public void activateActiveButtons()
		{
			Outlook.MAPIFolder folder = _explorer.CurrentFolder;
			activateActiveButtons(folder);
		}
		
		private void activateActiveButtons(Outlook.MAPIFolder folder)
		{
			try
			{
				// Everything grouped is disabled first, so a button ends enabled only if its own
				// list matches the folder.
				foreach(IList buttons in _activationTable.Values)
				{
					foreach(Office.CommandBarButton button in buttons)
					{
						button.Enabled = false;
					}	
				}


				foreach(string folderPath in _activationTable.Keys)
				{
					// The match test is left to the IFolderManager, given the folder's full path
					// and the stored list string.
					if(_settings.isFolderInList(OutlookFolder.getFullFolderPath(folder), folderPath))
					{
						foreach(Office.CommandBarButton button in getActivationButtons(folderPath))
						{
							button.Enabled = true;
						}	
					}
				}
			}
			catch(Exception exc)
			{
				// An exception ends the pass and leaves buttons in whatever state they had
				// reached.
				_veltavo.org.util.Logger.log("_explorer_BeforeFolderSwitch", exc);
			}
		}
		
		private void _explorer_BeforeFolderSwitch(object NewFolder, ref bool Cancel )
		{
			// Cancel is never changed, so the switch always goes ahead after the buttons are
			// updated.
			Outlook.MAPIFolder folder = (Outlook.MAPIFolder)NewFolder;
			activateActiveButtons(folder);
		}	
	
		private void _explorer_BeforeItemCopy(ref bool Cancel)
		{
			_veltavo.org.util.Logger.log("_explorer_BeforeItemCopy ");
		}
	
		private void _explorer_BeforeItemCut(ref bool Cancel)
		{
		}
	
		private void _explorer_FolderSwitch()
		{
		}
	
		private void _explorer_BeforeMove(ref bool Cancel)
		{
			Outlook.Selection selection = _explorer.Selection;
			_veltavo.org.util.Logger.log("BeforeMove=" + selection.Count + " cancel=" + Cancel);			
		}	
	
		private void _explorer_BeforeItemPaste(ref object ClipboardContent, Outlook.MAPIFolder Target, ref bool Cancel )
		{
			_veltavo.org.util.Logger.log("BeforeItemPast   Target=" + Target + " cancel=" + Cancel);			
		}
	}
}
