// Stand-in for TextMesh Pro (TMPro): text with its <link> tags read into textInfo, link hit tests and
// the dropdown. Nothing lays text out here, so a link's area is its whole text object's rect.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";

        public TMP_TextInfo textInfo
        {
            get
            {
                var links = new List<TMP_LinkInfo>();
                foreach (Match m in Regex.Matches(text ?? "", "<link=\"?([^\">]*)\"?>"))
                    links.Add(new TMP_LinkInfo(m.Groups[1].Value));
                return new TMP_TextInfo { linkInfo = links.ToArray() };
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo;
    }

    public struct TMP_LinkInfo
    {
        readonly string id;
        internal TMP_LinkInfo(string id) { this.id = id; }
        public string GetLinkID() { return id; }
    }

    public static class TMP_TextUtilities
    {
        /// <summary>The first link's index when the point is inside the text's rect, else -1.</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            var rt = text.GetComponent<RectTransform>();
            if (rt == null || text.textInfo.linkInfo.Length == 0) return -1;
            Rect r = rt.rect;
            var area = new Rect(rt.position.x + r.x, rt.position.y + r.y, r.width, r.height);
            return area.Contains(position) ? 0 : -1;
        }
    }

    /// <summary>Setting a new value raises onValueChanged, as in TextMesh Pro.</summary>
    public class TMP_Dropdown : Selectable
    {
        [Serializable] public class OptionData { public string text; }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        int m_Value;

        public void AddOptions(List<string> optionList)
        {
            foreach (var option in optionList) options.Add(new OptionData { text = option });
        }
        public int value { get { return m_Value; } set { onValueChanged.Change(ref m_Value, value); } }
    }
}
