/// <summary>
/// Pairs a flag with a text line; the constructor only stores both.
/// </summary>
public class ItemHelpModel
{
    public bool IsTrue;
    public string Detail;

    public ItemHelpModel(bool isTrue, string text)
    {
        IsTrue = isTrue;
        this.Detail = text;
    }
}
