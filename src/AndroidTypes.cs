/// <summary>
/// String constants for external storage states, and an enum of two storage permissions.
/// </summary>
public static class AndroidExternalStorageState
{
	public const string MEDIA_MOUNTED = "mounted";
	public const string MEDIA_MOUNTED_READ_ONLY = "mounted_ro";
}

public enum AndroidPermission
{
	READ_EXTERNAL_STORAGE,
	WRITE_EXTERNAL_STORAGE,
}
