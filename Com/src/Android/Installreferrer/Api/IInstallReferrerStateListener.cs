namespace Com.Android.Installreferrer.Api;

/// <summary>
/// Wrapper for com.android.installreferrer.api.InstallReferrerStateListener
/// </summary>
[global::Android.Runtime.Register ("com/android/installreferrer/api/InstallReferrerStateListener", "", "Com.Android.Installreferrer.Api.IInstallReferrerStateListenerInvoker")]
public interface IInstallReferrerStateListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
{

	/// <summary>
	/// Summary
	/// java= public abstract void onInstallReferrerServiceDisconnected ();
	/// </summary>
	[global::Android.Runtime.Register ("onInstallReferrerServiceDisconnected", "()V", "GetOnInstallReferrerServiceDisconnectedHandler:Com.Android.Installreferrer.Api.IInstallReferrerStateListenerInvoker, InstallReferrerLib")]
	void OnInstallReferrerServiceDisconnected ();

	/// <summary>
	/// Summary
	/// java= public abstract void onInstallReferrerSetupFinished (int p0);
	/// </summary>
	[global::Android.Runtime.Register ("onInstallReferrerSetupFinished", "(I)V", "GetOnInstallReferrerSetupFinished_IHandler:Com.Android.Installreferrer.Api.IInstallReferrerStateListenerInvoker, InstallReferrerLib")]
	void OnInstallReferrerSetupFinished (int p0);
}
