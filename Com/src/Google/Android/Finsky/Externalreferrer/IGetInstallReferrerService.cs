namespace Com.Google.Android.Finsky.Externalreferrer;

/// <summary>
/// Wrapper for com.google.android.finsky.externalreferrer.IGetInstallReferrerService
/// </summary>
[global::Android.Runtime.Register ("com/google/android/finsky/externalreferrer/IGetInstallReferrerService", "", "Com.Google.Android.Finsky.Externalreferrer.IGetInstallReferrerServiceInvoker")]
public interface IGetInstallReferrerService : global::Android.OS.IInterface, global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
{

	/// <summary>
	/// Summary
	/// java= public abstract android.os.Bundle a (android.os.Bundle p0);
	/// </summary>
	[global::Android.Runtime.Register ("a", "(Landroid/os/Bundle;)Landroid/os/Bundle;", "GetA_Landroid_os_Bundle_Handler:Com.Google.Android.Finsky.Externalreferrer.IGetInstallReferrerServiceInvoker, InstallReferrerLib")]
	global::Android.OS.Bundle A (global::Android.OS.Bundle p0);
}
