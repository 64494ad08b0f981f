/**
 * All store item ids
 */
public class IStoreIDS
{
    /// <summary>
    /// Unlike the other ids, this value is a dotted base name.
    /// </summary>
    public const string BUILD_ID = "com.ralvetro.qubely";
    /// <summary>
    /// Starts with a dot, so BUILD_ID + REMOVE_AD gives a dotted full id.
    /// </summary>
    public const string REMOVE_AD = ".removead";
    /// <summary>
    /// Its balance may exceed 1, which IStore.IsPurchased would report as false.
    /// </summary>
    public const string VIRTUAL_CURRENCY = "vc";
    /// <summary>
    /// Character ids run char1 to char14, with each number used once.
    /// </summary>
    public const string CHARACTER_1 = "char1";
    public const string CHARACTER_2 = "char2";
    public const string CHARACTER_3 = "char3";
    public const string CHARACTER_4 = "char4";
    public const string CHARACTER_5 = "char5";
    public const string CHARACTER_6 = "char6";
    public const string CHARACTER_7 = "char7";
    public const string CHARACTER_8 = "char8";
    public const string CHARACTER_9 = "char9";
    public const string CHARACTER_10 = "char10";
    public const string CHARACTER_11 = "char11";
    public const string CHARACTER_12 = "char12";
    public const string CHARACTER_13 = "char13";
    public const string CHARACTER_14 = "char14";
}
