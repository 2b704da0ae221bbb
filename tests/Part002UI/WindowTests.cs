/*
 * Opens console windows over an installed and trained Home and drives them through named controls.
 * Modal dialogs are driven by WinForms timers whose Tick handlers run inside the dialog's message
 * loop while showSettings blocks. Those handlers click the buttons that close the dialog, which
 * lets showSettings return. The database numbers checked in the theory (4 good, 6 junk, 10 in all)
 * are the same ten messages the training-progress test counts.
 */
using System.Collections.Specialized;
using System.Windows.Forms;
using _veltavo.org.forms;
using renraVia.org.calleLio;
using renraVia.org.calleLio.messaging;
using renraVia.org.calleLio.settings;
using renraVia.org.calleLio.UI;
using renraVia.org.calleLio.UI.ConfigWizard;
using RenraVia.Tests.Part002;
using Xunit;
using CW = renraVia.org.calleLio.UI.ConfigWizard.ConfigWizard;
using JMC = renraVia.org.JMController;

namespace RenraVia.Tests.Part002UI
{
	/// <summary>
	/// The windows of the console over an installed and trained home, each opened without waiting
	/// on it.
	/// </summary>
	public class WindowTests : System.IDisposable
	{
		private Home home = new Home();

		public void Dispose()
		{
			home.Dispose();
		}

		/// <summary>
		/// Searches all nested children; indexing [0] throws if no control has that name, which
		/// fails the test.
		/// </summary>
		private static Control find(Control root, string name)
		{
			return root.Controls.Find(name, true)[0];
		}

		private static void click(Control root, string name)
		{
			((Button)find(root, name)).PerformClick();
		}

		[Fact]
		public void NewMailExplorerListsArrivingJunkAndRecoversIt()
		{
			home.Install();
			jcConsole con = home.Start();
			con.Properties.setProperty(UserProperties.ADDRECOVERCONTACT, "DISABLED");
			con.showInboxExplorer();
			InboxForm explorer = null;
			// The explorer is found by scanning open forms; if several InboxForms are visible, the
			// last one wins.
			foreach (Form f in Application.OpenForms)
				if (f is InboxForm && f.Visible)
					explorer = (InboxForm)f;
			ListView list = (ListView)find(explorer, "lvMessages");
			home.Deliver("Inbox", "10-casino.eml", "Online Casino <bonus@casino-royal.example>", "Free $500 casino bonus waiting for you",
				"Claim your free $500 bonus at our online casino!\r\nPlay now at http://casino-royal.example - win big tonight!");
			con.CheckNewMessages();
			// Both the list row and the move to the junk folder happen asynchronously after the
			// check, so the test polls until both have occurred.
			Home.WaitFor(delegate { return list.Items.Count == 1 && home.Has("Junk E-mail", "10-casino.eml"); });
			Assert.Equal("Junk", list.Items[0].Text);
			// Sub-item 2 is the subject column, and the row's own text is the class.
			Assert.Equal("Free $500 casino bonus waiting for you", list.Items[0].SubItems[2].Text);

			list.Items[0].Selected = true;
			click(explorer, "buRecover");
			// Recover moves the mail back to the Inbox and relabels the same row as Good.
			Assert.True(home.Has("Inbox", "10-casino.eml"));
			Assert.Equal("Good", list.Items[0].Text);
			explorer.Dispose();
		}

		/// <summary>
		/// Each row names the window, the GSummary control inside it and one expected "label,value"
		/// line of its text block.
		/// </summary>
		[Theory]
		[InlineData("DBInfo", "label2", "Good Messages,4")]
		[InlineData("StatistsicInfo", "label2", "Junk,0 (6)")]
		[InlineData("About", "gInfo", "Junk Messages,6")]
		[InlineData("AddInUC", "gStatus", "Total Messages,10")]
		[InlineData("SettingForm", "gDatabase", "Good Messages,4")]
		public void InfoWindowShowsTheDatabaseNumbers(string window, string summary, string row)
		{
			home.Install();
			jcConsole con = home.Start();
			Control c;
			switch (window)
			{
				case "DBInfo": c = new DBInfo(con); break;
				case "StatistsicInfo": c = new StatistsicInfo(con); break;
				case "About": c = new About(con); break;
				// AddInUC is a user control, so it is wrapped in a plain Form to go through the
				// same show and close path as the others.
				case "AddInUC":
					AddInUC uc = new AddInUC();
					uc.setConsole(con);
					c = new Form();
					c.Controls.Add(uc);
					break;
				default:
					SettingForm sf = new SettingForm(con.FolderSettings, new renraVia.org.JMController.blockList.contactList(home.Dir + "/w.lst", null),
						new renraVia.org.JMController.blockList.contactList(home.Dir + "/b.lst", null));
					sf.setFacade(con);
					c = sf;
					break;
			}
			using (Form form = (Form)c)
			{
				form.Show();
				StringCollection rows = ((GSummary)find(form, summary)).TextBlock;
				// On failure, the message lists all rows joined by "|" to show what the window did
				// print.
				Assert.True(rows.Contains(row), string.Join("|", new System.Collections.ArrayList(rows).ToArray()));
				form.Close();
			}
		}

		[Fact]
		public void SettingsCancelKeepsTheContactsAndOKHandsBackTheEdits()
		{
			home.Install();
			jcConsole con = home.Start();
			_veltavo.org.messaging.Message mail = home.Mail(Home.GOOD, "Lunch tomorrow?");
			con.AddContact(mail);
			string[] buttons = { "buCancel", "buOK" };
			int[] shown = new int[2];
			// First pass cancels and second pass confirms; each timer handler reads i while
			// showSettings is still blocking in that pass, so it sees the current value.
			for (int i = 0; i < 2; i++)
			{
				Timer timer = new Timer();
				timer.Tick += delegate
				{
					// The timer stops itself first, so the handler runs once per dialog.
					timer.Stop();
					foreach (Form f in Application.OpenForms)
						if (f is SettingForm)
						{
							((TabControl)find(f, "tabControl1")).SelectedIndex = 2;
							Control contacts = find(f, "clContacts");
							ListBox list = (ListBox)find(contacts, "listBox1");
							shown[i] = list.Items.Count;
							list.SelectedIndex = list.Items.Count - 1;
							click(contacts, "buDelete");
							click(f, buttons[i]);
							return;
						}
				};
				timer.Start();
				con.showSettings();
				timer.Dispose();
				// After Cancel, the deleted contact must still make the mail whitelisted.
				if (i == 0)
					Assert.Equal(JMC.blockList.BlockListType.whiteList, con.AI.classifyMessage(mail, JMC.ClassifyMethod.BNR).IsInBlockList);
			}
			// Both dialogs showing one contact proves the cancelled deletion was never applied.
			Assert.Equal(new int[] { 1, 1 }, shown);
			Assert.Equal(JMC.blockList.BlockListType.none, con.AI.classifyMessage(mail, JMC.ClassifyMethod.BNR).IsInBlockList);
			// After OK, the whitelist file holds no address at all.
			Assert.DoesNotContain("@", System.IO.File.ReadAllText(renraVia.org.calleLio.factory.jcFactory.ApplicationData["WHITELIST"]));
		}

		[Fact]
		public void SettingsKeepTheContactsThatTrainNowSyncedOnOK()
		{
			home.Install();
			jcConsole con = home.Start();
			_veltavo.org.messaging.Message mail = home.Mail(Home.GOOD, "Project meeting on Thursday");
			// This timer is never stopped: on every tick it closes a finished LearnProgress window
			// and answers "No" to any open question box. The "&" mnemonic marker is stripped
			// before comparing the button text.
			Timer answer = new Timer();
			answer.Tick += delegate
			{
				// The open forms are copied first because the clicks can close forms while the
				// loop is running.
				foreach (Form f in new System.Collections.ArrayList(Application.OpenForms))
				{
					if (f is LearnProgress && find(f, "buCancel").Text == "Close")
						click(f, "buCancel");
					foreach (Control b in f.Controls)
						if (b is Button && b.Text.Replace("&", "") == "No")
							((Button)b).PerformClick();
				}
			};
			answer.Start();
			Timer timer = new Timer();
			timer.Tick += delegate
			{
				timer.Stop();
				foreach (Form f in new System.Collections.ArrayList(Application.OpenForms))
					if (f is SettingForm)
					{
						((TabControl)find(f, "tabControl1")).SelectedIndex = 5;
						click(f, "buTrain");
						click(f, "buOK");
					}
			};
			timer.Start();
			con.showSettings();
			answer.Dispose();
			timer.Dispose();
			// The sender of the good-folder mail became a whitelist contact through the training,
			// and OK wrote it to the whitelist file.
			Assert.Equal(JMC.blockList.BlockListType.whiteList, con.AI.classifyMessage(mail, JMC.ClassifyMethod.BNR).IsInBlockList);
			Assert.Contains("anna.berger@example.org", System.IO.File.ReadAllText(renraVia.org.calleLio.factory.jcFactory.ApplicationData["WHITELIST"]));
		}

		[Fact]
		public void DeliveryPageShownAgainKeepsTheDisabledContactSetting()
		{
			home.Install();
			jcConsole con = home.Start();
			using (DeliveryUI page = new DeliveryUI())
			{
				page.setConsole(con);
				con.Properties.setProperty(UserProperties.ADDRECOVERCONTACT, "ADD");
				// The page is refreshed once with ADD and again with DISABLED; saving must keep
				// the later value and not the one from the first refresh.
				page.update(con.FolderSettings);
				con.Properties.setProperty(UserProperties.ADDRECOVERCONTACT, "DISABLED");
				page.update(con.FolderSettings);
				page.save();
			}
			Assert.Equal("DISABLED", con.Properties.AsString(UserProperties.ADDRECOVERCONTACT));
		}

		[Fact]
		public void NewMailSpinnerEndsWithTheAlertAndDoesNotKeepTheProcess()
		{
			NewMailAlertForm alert = new NewMailAlertForm(null, null);
			alert.Show();
			alert.Hide();
			alert.doStart();
			// The worker thread is private, so reflection reads it to check that it is a
			// background thread and ends within five seconds after Dispose.
			System.Threading.Thread spinner = (System.Threading.Thread)typeof(NewMailAlertForm)
				.GetField("notifyIconWorker", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(alert);
			Assert.True(spinner.IsBackground);
			alert.Dispose();
			Assert.True(spinner.Join(5000));
		}

		[Fact]
		public void LearnProgressFollowsTheTrainingToItsEnd()
		{
			home.Install();
			jcConsole con = home.Start();
			// Training runs over the active good and bad folders of the installed home, which hold
			// the ten messages counted below.
			TrainingProcessor training = new TrainingProcessor(con.FolderSettings[Settings.GOOD].GetActiveFolders(),
				con.FolderSettings[Settings.BAD].GetActiveFolders(), con.AI);
			using (LearnProgress progress = new LearnProgress(training))
			{
				progress.Show();
				training.start();
				// The cancel button's text changes to Close when training ends, which is the
				// signal the test waits for.
				Home.WaitFor(delegate { return find(progress, "buCancel").Text == "Close"; });
				Assert.Equal("Training finished.", find(progress, "lbFolder").Text);
				Assert.Equal("Total: 10 of 10 messages", find(progress, "lbTotal").Text);
				click(progress, "buCancel");
				Assert.False(progress.Visible);
			}
		}

		[Fact]
		public void StartWizardWalksItsPagesAndFinishesInstalled()
		{
			home.Install();
			jcConsole con = home.Start();
			// The installed flag is cleared first so that finishing the wizard has to set it
			// again.
			con.PropertiesLocalMachine.setProperty(UserProperties.IsINSTALLED, "false");
			CW wizard = new CW(con);
			wizard.Show();
			// Three Next clicks stay on a page titled Training before the summary appears.
			string[] pages = { "Welcome", "Working Folders", "Database", "Training", "Training", "Training", "Training Summary", "Finished" };
			foreach (string title in pages)
			{
				Assert.Equal(title, wizard.Text);
				if (title == "Training Summary")
					((CheckBox)find(wizard, "chTrain")).Checked = false;
				if (title != "Finished")
					click(wizard, "buNext");
			}
			click(wizard, "buFinish");
			Assert.True(con.PropertiesLocalMachine.AsBool(UserProperties.IsINSTALLED));
			Assert.True(wizard.IsDisposed || !wizard.Visible);
			wizard.Dispose();
		}
	}
}
