/// <summary>
/// Three video states: none, to play and complete.
/// </summary>
public enum VideoStatus
{
	NONE,
	TO_PLAY,
	COMPLETE
}
