// Stands in for the rest of the Play Install Referrer binding (InstallReferrerClient with its Builder,
// ReferrerDetails, InstallReferrerResponse). StartConnection takes the binding's listener interface (Com), which
// is compiled into the head assembly, so the head's project compiles this file too rather than stubs/Android.
// The Play Store of the phone played here keeps no referrer for the app: setup ends with SERVICE_UNAVAILABLE.
namespace Com.Android.Installreferrer.Api;

public static class InstallReferrerResponse
{
	public const int ServiceDisconnected = -1;
	public const int Ok = 0;
	public const int ServiceUnavailable = 1;
	public const int FeatureNotSupported = 2;
	public const int DeveloperError = 3;
}

public class ReferrerDetails : global::Java.Lang.Object
{
	internal ReferrerDetails (string installReferrer)
	{
		InstallReferrer = installReferrer;
	}

	public string InstallReferrer { get; }
}

public abstract class InstallReferrerClient : global::Java.Lang.Object
{
	public static Builder NewBuilder (global::Android.Content.Context context) => new Builder ();

	public abstract void StartConnection (IInstallReferrerStateListener listener);

	public abstract void EndConnection ();

	public abstract ReferrerDetails InstallReferrer { get; }

	public class Builder : global::Java.Lang.Object
	{
		public InstallReferrerClient Build () => new Client ();
	}

	sealed class Client : InstallReferrerClient
	{
		/// <summary>The answer comes on the main thread after the call returns, as from the Play Store service.</summary>
		public override void StartConnection (IInstallReferrerStateListener listener)
		{
			new global::Android.OS.Handler (global::Android.OS.Looper.MainLooper).Post (() => listener.OnInstallReferrerSetupFinished (InstallReferrerResponse.ServiceUnavailable));
		}

		public override void EndConnection ()
		{
		}

		public override ReferrerDetails InstallReferrer => throw new global::Java.Lang.Exception ("Service not connected. Please start a connection before using the service.");
	}
}
