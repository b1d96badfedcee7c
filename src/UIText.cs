using UnityEngine.UI;

/// <summary>
/// A Text whose authored text is a text key when translate is set: TranslateUIText shows that key's text in the
/// current language. originText keeps a template that the code fills in.
/// </summary>
public class UIText : Text
{
    public bool translate = false;
    public string originText;

    private string textKey;

    public void SetOriginText()
    {
        originText = text;
    }

    public void TranslateUIText()
    {
        if (textKey == null)
            textKey = text;

        text = DB.DB_TextData[textKey];
    }
}
