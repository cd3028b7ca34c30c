// Stand-in for Candlelight HyperText (Candlelight.UI): a UI text with <a name="..."> links; nothing is drawn.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Candlelight.UI
{
    /// <summary>Shared text styles: the font size the code sets.</summary>
    public class HyperTextStyles : ScriptableObject
    {
        public int FontSize = 14;
    }

    /// <summary>Nothing is drawn: the host's screen lists the text's links by name.</summary>
    public class HyperText : Text
    {
        /// <summary>A link in the text: its name (the a tag's name attribute) and its visible text.</summary>
        public struct LinkInfo
        {
            public LinkInfo(string name, string text, int index) { Name = name; Text = text; Index = index; }
            public string Name { get; }
            public string Text { get; }
            public int Index { get; }
            public override string ToString() { return Name + " (\"" + Text + "\")"; }
        }

        static readonly Regex LinkTag = new Regex("<a\\s+name\\s*=\\s*\"(?<name>[^\"]*)\"[^>]*>(?<text>.*?)</a>", RegexOptions.Singleline);
        static readonly Regex AnyTag = new Regex("<[^>]*>");

        /// <summary>The text with its markup tags removed, as it would read on screen.</summary>
        public string PlainText => AnyTag.Replace(m_Text, "");

        public List<LinkInfo> GetLinks()
        {
            var result = new List<LinkInfo>();
            int i = 0;
            foreach (Match m in LinkTag.Matches(m_Text)) result.Add(new LinkInfo(m.Groups["name"].Value, AnyTag.Replace(m.Groups["text"].Value, ""), i++));
            return result;
        }

        public override string ToString() { return name + " (HyperText: \"" + m_Text + "\")"; }
    }
}
