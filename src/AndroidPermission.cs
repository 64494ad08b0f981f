/// <summary>
/// An enum naming one Android permission, writing to external storage.
/// </summary>
public enum AndroidPermission
{
	WRITE_EXTERNAL_STORAGE
}
