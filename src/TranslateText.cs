using System.Collections.Generic;

/// <summary>
/// The text table in the current language: text key to text. A missing key reads as the key itself.
/// </summary>
public class TranslateText
{
    private Dictionary<string, string> texts = new Dictionary<string, string>();

    public void AddText(string _id, string _text)
    {
        texts[_id] = _text;
    }

    public string this[string _id]
    {
        get
        {
            string text;
            return _id != null && texts.TryGetValue(_id, out text) ? text : _id;
        }
    }
}
