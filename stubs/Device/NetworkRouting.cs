// Sends every HTTP request of the app (HttpClient, WebClient, WebRequest all go through System.Net.Http) to the
// servers' stand-in: System.Net.Http's DiagnosticListener lets us change RequestUri before the request goes out.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using Android.StandIn;

namespace JallaTra.Device
{
	sealed class NetworkRouting : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
	{
		public static volatile string Api;
		static NetworkRouting instance;
		readonly List<IDisposable> subs = new List<IDisposable>();

		public static void Enable(string api)
		{
			Api = api.TrimEnd('/');
			if (instance != null) return;
			instance = new NetworkRouting();
			instance.subs.Add(DiagnosticListener.AllListeners.Subscribe(instance));
		}

		public void OnNext(DiagnosticListener listener)
		{
			if (listener.Name == "HttpHandlerDiagnosticListener") lock (subs) subs.Add(listener.Subscribe(this));
		}

		public void OnNext(KeyValuePair<string, object> e)
		{
			if (e.Key == "System.Net.Http.HttpRequestOut.Start" && Get(e.Value, "Request") is HttpRequestMessage r)
			{
				Interlocked.Increment(ref MainLooper.Pending);
				var uri = r.RequestUri;
				if (uri == null || Api == null || uri.GetLeftPart(UriPartial.Authority) == Api || r.Headers.Contains("X-Original-Host")) return;
				r.Headers.TryAddWithoutValidation("X-Original-Host", uri.Authority);
				r.RequestUri = new Uri(Api + uri.PathAndQuery);
			}
			else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref MainLooper.Pending);
		}

		static object Get(object o, string prop) => o?.GetType().GetProperty(prop)?.GetValue(o);
		public void OnCompleted() { }
		public void OnError(Exception error) { }
	}
}
