/// <summary>
/// Writes the given text to its label, then calls Popup's Open.
/// </summary>
public class Popup_Warning : Popup
{
    public UILabel lb_Text;

    public void Show(string _text)
    {
        lb_Text.text = _text;
        Open();
    }
}
