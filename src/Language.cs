/// <summary>
/// Languages the texts are written in; the settings dropdown lists them in this order.
/// </summary>
public enum Language
{
    Français,
    English
}
