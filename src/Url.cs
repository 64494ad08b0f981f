/// <summary>
/// A pair of link strings, one for Android and one for iOS.
/// </summary>
public struct Url
{
    public string android;
    public string ios;
}
