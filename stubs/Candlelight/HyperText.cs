// Stand-in for Candlelight HyperText (Candlelight.UI): a UI text whose <a name="..."> links can be clicked; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Candlelight.UI
{
    /// <summary>Shared text styles: the font size the code sets.</summary>
    public class HyperTextStyles : ScriptableObject
    {
        public int FontSize = 14;
    }

    /// <summary>Nothing is drawn, so a pointer cannot hit a link: the host clicks one by name with <see cref="ClickLink"/>.</summary>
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

        [Serializable] public class HyperlinkEvent : UnityEvent<HyperText, LinkInfo> { }

        static readonly Regex LinkTag = new Regex("<a\\s+name\\s*=\\s*\"(?<name>[^\"]*)\"[^>]*>(?<text>.*?)</a>", RegexOptions.Singleline);
        static readonly Regex AnyTag = new Regex("<[^>]*>");

        HyperlinkEvent clicked = new HyperlinkEvent();

        public HyperlinkEvent ClickedLink => clicked;

        /// <summary>The text with its markup tags removed, as it would read on screen.</summary>
        public string PlainText => AnyTag.Replace(m_Text, "");

        public List<LinkInfo> GetLinks()
        {
            var result = new List<LinkInfo>();
            int i = 0;
            foreach (Match m in LinkTag.Matches(m_Text)) result.Add(new LinkInfo(m.Groups["name"].Value, AnyTag.Replace(m.Groups["text"].Value, ""), i++));
            return result;
        }

        /// <summary>Clicks the link with that name (or visible text): fires ClickedLink; false if there is none.</summary>
        public bool ClickLink(string nameOrText)
        {
            if (!IsActive()) return false;
            foreach (var link in GetLinks())
            {
                if (link.Name != nameOrText && link.Text != nameOrText) continue;
                clicked.Invoke(this, link);
                return true;
            }
            return false;
        }

        public override float preferredWidth
        {
            get { float w = 0; foreach (var line in PlainText.Split('\n')) w = Mathf.Max(w, line.Length * fontSize * 0.5f); return w; }
        }
        public override string ToString() { return name + " (HyperText: \"" + m_Text + "\")"; }
    }
}
