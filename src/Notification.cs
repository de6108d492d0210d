/*
 * Wraps an Android native plugin object and forwards notification scheduling, clearing and
 * lock-screen settings to static methods of its Java class through Unity's JNI bridge.
 * AfterInitInstance creates the object once; every forwarding method uses nativeObj, so calling
 * one before that throws NullReferenceException.
 */
using UnityEngine;

public class Notification : Singleton<Notification> {

	private AndroidJavaObject nativeObj = null;

	public override void AfterInitInstance()
	{
		if (nativeObj == null) 
		{
			nativeObj = new AndroidJavaObject ("com.retroplugin.localnotify.Notification");
		}
	}

	#region
	public void RequestForLocalNotify()
	{
        Debug.Log("RequestForLocalNotify");
		
	}

	void Awake () 
	{
		InitInstance ();
	}
	
	void Start () 
	{

	}

	void IOSNotify(string name, string title, string label, int millisecond, int notifyID)
	{

	}

	/// <summary>
	/// Makes the notification.
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="label">Label.</param>
	/// <param name="millisecond">Millisecond.</param>
	public void MakeNotification(string name,string title, string label, int millisecond, int notifyID)
	{
		nativeObj.CallStatic ("SheduleNotification", name, title, label, millisecond, notifyID);
	}

	public void SheduleOnLockNotification(string name,string title, string label, int millisecond, int notifyID)
	{
		nativeObj.CallStatic("SheduleOnLockNotification",name, title, label,millisecond,notifyID);
	}

	public void ClearNotification()
	{
		nativeObj.CallStatic("ClearNotification");
	}

	public void SetLockNotifyDelay(long delay)
	{
		nativeObj.CallStatic ("SetLockTimeDelay",delay);
	}

	/// <summary>
	/// Replaces the whole list: the native list is cleared first, then each string is added in
	/// array order, so an empty array leaves it empty.
	/// </summary>
	public void SetLockRandomStr(string[] array)
	{
		nativeObj.CallStatic ("ClearRandomNotificationArray");
		for (int i = 0; i < array.Length; i++) 
		{
			nativeObj.CallStatic("SetRandomNotification",array[i]);
		}
	}
	#endregion

}
