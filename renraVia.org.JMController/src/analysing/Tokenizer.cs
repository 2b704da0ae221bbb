using System;
using System.Collections;
using System.Text.RegularExpressions;
using _veltavo.org.messaging;
using renraVia.org.JMController.classifying;
using renraVia.org.JMController.features;

namespace renraVia.org.JMController.analysing
{
	/// <summary>
	/// Turns a message into tokens per message part: header values, subject, body and the tags
	/// and link hosts of the HTML body (whose text stands in for a missing plain body). Depending
	/// on the TokenizerType it adds degenerated tokens, word pairs and the feature tokens of the
	/// body analyser and the feature rules.
	/// </summary>
	public class Tokenizer
	{
		private static Regex TAG = new Regex(@"<\s*([a-zA-Z][a-zA-Z0-9]*)");
		private static Regex HREF = new Regex(@"(?:href|src)\s*=\s*[""']?([^""'\s>]+)", RegexOptions.IgnoreCase);
		private static Regex HOST = new Regex(@"^[a-zA-Z]+://([^/:?#]+)");
		private static Regex MARKUP = new Regex(@"<[^>]*>");

		private TokenizerType _type;
		private IList _features;
		private featureEarlyPropabState _state;

		public Tokenizer(TokenizerType type, IList features, featureEarlyPropabState state)
		{
			_type = type;
			_features = features;
			_state = state;
		}

		/// <summary>
		/// Tokenizes the message; the links found in its HTML body are added to hrefs.
		/// </summary>
		public ClassifyerMatrix tokenize(Message aMessage, IList hrefs)
		{
			ClassifyerMatrix matrix = new ClassifyerMatrix();
			ICollection headers = aMessage.getHeaders();
			if(headers != null)
			{
				ArrayList names = new ArrayList(headers);
				names.Sort();
				foreach(string name in names)
				{
					if(name != "SUBJECT" && name != "DATE" && name != "MESSAGE-ID")
						addText(matrix, aMessage[name], messagePart.HEADER);
				}
			}
			addText(matrix, aMessage.Subject, messagePart.SUBJECT);
			string body = aMessage.Body;
			string html = aMessage.HTMLBody;
			if(html != null)
			{
				foreach(Match m in TAG.Matches(html))
				{
					matrix.Add(new classifyer(TokenLevel.SingleToken, TokenType.Word, "<" + m.Groups[1].Value.ToLower() + ">", messagePart.HTML));
				}
				foreach(Match m in HREF.Matches(html))
				{
					string link = m.Groups[1].Value;
					hrefs.Add(link);
					Match host = HOST.Match(link);
					if(host.Success)
					{
						classifyer token = new classifyer(TokenLevel.SingleToken, TokenType.Word, host.Groups[1].Value.ToLower(), messagePart.HTML);
						token.trancateNameTo48();
						matrix.Add(token);
					}
				}
				if(body == null)
					body = System.Net.WebUtility.HtmlDecode(MARKUP.Replace(html, " "));
			}
			addText(matrix, body, messagePart.BODY);

			if(_type.UseFeatures)
			{
				foreach(Matcher matcher in _features)
				{
					if(matcher.doesMatch(aMessage))
						matrix.Add(new spamFeature(matcher.ToString(), _state.PROB90));
				}
			}
			return matrix;
		}

		private void addText(ClassifyerMatrix matrix, string text, messagePart part)
		{
			IList words = split(text, part);
			if(words.Count == 0)
				return;
			IList found = new BodyTokenFeatureAnalyser(_state).analyse(words, part);
			matrix.AddRange(words);
			if(_type.UseFeatures)
				matrix.AddRange(found);
			if(_type.UseTokenDegenerator)
			{
				foreach(classifyer word in words)
				{
					string degenerated = word.Name.ToLower().TrimEnd('!');
					if(degenerated.Length > 0 && degenerated != word.Name)
						matrix.Add(new classifyer(TokenLevel.SingleToken, TokenType.DegeneratedToken, degenerated, part));
				}
			}
			if(_type.UseDoubleTokens)
			{
				for(int i = 1; i < words.Count; i++)
				{
					matrix.Add(new doubleToken((classifyer)words[i - 1], (classifyer)words[i], part));
				}
			}
		}

		private static bool isTokenChar(char c)
		{
			return char.IsLetterOrDigit(c) || "-.'!@%$\u20ac\u00a3".IndexOf(c) > -1;
		}

		/// <summary>
		/// Words are runs of letters, digits and "-.'!@%$€£", trimmed of "-.'" at both
		/// ends; words shorter than 3 characters are left out.
		/// </summary>
		private static IList split(string text, messagePart part)
		{
			ArrayList words = new ArrayList();
			if(text == null)
				return words;
			int start = -1;
			for(int i = 0; i <= text.Length; i++)
			{
				if(i < text.Length && isTokenChar(text[i]))
				{
					if(start < 0)
						start = i;
				}
				else if(start > -1)
				{
					string word = text.Substring(start, i - start).Trim('-', '.', '\'');
					if(word.Length > 2)
						words.Add(new classifyer(TokenLevel.SingleToken, TokenType.Word, word, part));
					start = -1;
				}
			}
			return words;
		}

		/// <summary>
		/// Bayesian noise reduction on calculated words: in a run of three neighbouring words of a
		/// part whose outer words lean the same way (probability 0.15 or more off 0.5), a middle
		/// word leaning the other way is noise, unless it sits consistently in another run.
		/// </summary>
		public static Hashtable findBNRNoise(ClassifyerMatrix matrix)
		{
			Hashtable noise = new Hashtable();
			Hashtable consistent = new Hashtable();
			ArrayList window = new ArrayList();
			foreach(classifyer token in matrix.GetListOrderedClassifyers())
			{
				if(token.Level != TokenLevel.SingleToken || token.Type != TokenType.Word)
					continue;
				if(window.Count > 0 && ((classifyer)window[0]).Part != token.Part)
					window.Clear();
				window.Add(token);
				if(window.Count > 3)
					window.RemoveAt(0);
				int side = lean(token);
				if(window.Count == 3 && side != 0 && lean((classifyer)window[0]) == side)
				{
					if(lean((classifyer)window[1]) == -side)
						noise[window[1]] = true;
					else if(lean((classifyer)window[1]) == side)
						consistent[window[1]] = true;
				}
			}
			foreach(object token in consistent.Keys)
				noise.Remove(token);
			return noise;
		}

		private static int lean(classifyer token)
		{
			return token.Polarity < 0.15 ? 0 : Math.Sign(token.Probability - 0.5);
		}
	}
}
