/*
 * Bridges Android runtime permissions. Static calls query or request a permission through a Java
 * Permission class. The Java side reports the results back by message to this object, which raises
 * them again as static events. The first instance survives scene loads, and later copies destroy
 * themselves.
 */
using UnityEngine;

public class NativeActivity : MonoBehaviour {

	// Constants
	private const string UNITY_PACKAGE_NAME = "com.ralvetro.unitynative";

	// Instance
	public static NativeActivity Instance;

	public delegate void Permission(string permission);

	// Events
	public static event Permission OnPermissionGranted;
	public static event Permission OnPermissionDeniedOnce;
	public static event Permission OnPermissionDeniedForever;

	// Unity Functions
	// * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *
	void Awake()
	{
		if (Instance == null) {
			Instance = this;
			// The Java callbacks find this object by name, so the name must stay exactly
			// NativeActivity.
			gameObject.name = "NativeActivity";
			GameObject.DontDestroyOnLoad(gameObject);
		}	else {
			Destroy (gameObject);
		}
	}

	// Methods
	// * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *

	public static bool IsPermitted(AndroidPermission permission)
	{
		// Each call opens and disposes its own handle to the Java class.
		using (AndroidJavaClass permissionClass = new AndroidJavaClass (UNITY_PACKAGE_NAME + ".Permission"))
			return permissionClass.CallStatic<bool>("hasPermission", GetPermissionString(permission));
	}

	public static bool IsPermissionDeniedForever(AndroidPermission permission)
	{
		using (AndroidJavaClass permissionClass = new AndroidJavaClass (UNITY_PACKAGE_NAME + ".Permission"))
			return permissionClass.CallStatic<bool>("isPermissionDeniedForever", GetPermissionString(permission));

	}

	public static void RequestPermission(AndroidPermission permission)
	{
		using (AndroidJavaClass permissionClass = new AndroidJavaClass (UNITY_PACKAGE_NAME + ".Permission"))
			permissionClass.CallStatic("requestPermission", GetPermissionString(permission));
	}

	// Methods
	// * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *
	public static string GetPermissionString(AndroidPermission permission)
	{
		// The enum member CAMERA becomes android.permission.CAMERA, so the member names must match
		// the suffixes of Android's constants.
		return "android.permission." + permission.ToString();
	}

	// Callback from java to unity
	void _OnPermissionGranted(string permission) 
	{
		// An event is raised only when something has subscribed, and the permission string is
		// passed on unchanged.
		if (OnPermissionGranted != null)
			OnPermissionGranted(permission);
	}

	void _OnPermissionDeniedOnce (string permission)
	{
		if (OnPermissionDeniedOnce != null)
			OnPermissionDeniedOnce (permission);
	}

	void _OnPermissionDeniedForever (string permission)
	{
		if (OnPermissionDeniedForever != null)
			OnPermissionDeniedForever (permission);
	}
}
