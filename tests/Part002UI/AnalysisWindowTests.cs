/*
 * Trains a classifier through Fixture, then feeds a classified message or typed text into the
 * analysis windows and reads their named controls. The first test checks that the token list,
 * class label and percentage agree with the ClassifiedMessage. The second types a junk-like
 * message into the feature console and clicks Classify.
 */
using System.Windows.Forms;
using renraVia.org.JMController;
using renraVia.org.JMController.classifying;
using renraVia.org.calleLio.UI;
using RenraVia.Tests.Part004;
using Xunit;

namespace RenraVia.Tests.Part002UI
{
	public class AnalysisWindowTests
	{
		[Fact]
		public void JunkWindowShowsProbabilityClassAndDecidingTokens()
		{
			using (Fixture f = new Fixture())
			{
				// Everything is trained first so that classifying the junk-like message has token
				// statistics to work from.
				f.LearnAll();
				ClassifiedMessage cm = f.Jmc.classifyMessage(Fixture.JunkLike, ClassifyMethod.FULL);
				using (ClassifyerForm form = new ClassifyerForm())
				{
					form.updateMessage(cm);
					form.Show();
					// The string indexer of Controls searches direct children only, so these names
					// must belong to controls placed directly on the form.
					ListView tokens = (ListView)form.Controls["lvTokens"];
					// One row per deciding token, in the same order as Analysis.Final.
					Assert.Equal(cm.Analysis.Final.Count, tokens.Items.Count);
					for (int i = 0; i < tokens.Items.Count; i++)
						Assert.Equal(((classifyer)cm.Analysis.Final[i]).Name, tokens.Items[i].Text);
					Assert.Contains("Junk", form.Controls["lbClass"].Text);
					// The label shows the probability as a percentage with one decimal, so 0.987
					// must appear as "98.7".
					Assert.Contains((cm.Propability * 100).ToString("0.0"), form.Controls["lbProbability"].Text);
					form.Close();
				}
			}
		}

		[Fact]
		public void FeatureConsoleClassifiesTypedMessageAndListsItsFeatures()
		{
			using (Fixture f = new Fixture())
			{
				f.LearnAll();
				using (FeatureClassifyerForm form = new FeatureClassifyerForm(f.Jmc))
				{
					form.Show();
					form.Controls["tbSubject"].Text = "Cheap viagra offer";
					// A long word switching between letters and digits is a random-text feature.
					form.Controls["tbBody"].Text = "Order cheap viagra pills now xK9pQ2zL7mW3vB8n click here";
					((Button)form.Controls["buClassify"]).PerformClick();
					ListView features = (ListView)form.Controls["lvFeatures"];
					Assert.NotEqual(0, features.Items.Count);
					// The random-text feature is expected in the first row, ahead of any word
					// tokens.
					Assert.StartsWith("tf(RANDOMTEXT", features.Items[0].Text);
					Assert.Contains("class Junk", form.Controls["lbResult"].Text);
					form.Close();
				}
			}
		}
	}
}
