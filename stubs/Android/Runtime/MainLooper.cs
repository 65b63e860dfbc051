// Stand-in for the Android main thread (android.os.Looper/MessageQueue/Choreographer): one looper thread the device drives.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.StandIn
{
	public static class MainLooper
	{
		static readonly object gate = new object();
		static readonly List<(long due, long seq, Action a)> queue = new List<(long, long, Action)>();
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static long offset, seq;
		static int running;
		static Thread thread;
		/// <summary>Work outside the looper the device waits for (e.g. HTTP requests in flight).</summary>
		public static int Pending;
		/// <summary>Errors thrown by app code on the main thread (the app would crash); the device shows them.</summary>
		public static readonly List<Exception> Crashes = new List<Exception>();
		/// <summary>Called when the queue runs empty (the draw pass).</summary>
		public static Action OnIdle;

		public static long Now => clock.ElapsedMilliseconds + Interlocked.Read(ref offset);
		public static bool IsMainThread => Thread.CurrentThread == thread;

		public static void Start()
		{
			lock (gate) { if (thread != null) return; thread = new Thread(Loop) { IsBackground = true, Name = "main" }; }
			thread.Start();
		}

		public static void Post(Action a, long delayMs = 0)
		{
			Start();
			lock (gate) { queue.Add((Now + Math.Max(0, delayMs), seq++, a)); Monitor.PulseAll(gate); }
		}

		/// <summary>Runs a on the main thread and waits for it (inline when already there).</summary>
		public static void Invoke(Action a)
		{
			if (IsMainThread) { a(); return; }
			Exception err = null; var done = new ManualResetEventSlim();
			Post(() => { try { a(); } catch (Exception e) { err = e; } finally { done.Set(); } });
			done.Wait();
			if (err != null) throw err;
		}

		public static T Invoke<T>(Func<T> f) { T r = default; Invoke(() => { r = f(); }); return r; }

		/// <summary>Moves the looper's clock forward (delayed posts fall due).</summary>
		public static void Advance(long ms) { Interlocked.Add(ref offset, ms); lock (gate) Monitor.PulseAll(gate); }

		/// <summary>Milliseconds until the next delayed post, or -1.</summary>
		public static long NextDelay()
		{
			lock (gate) { long n = -1; foreach (var q in queue) if (n < 0 || q.due < n) n = q.due; return n < 0 ? -1 : Math.Max(0, n - Now); }
		}

		static void Loop()
		{
			SynchronizationContext.SetSynchronizationContext(new LooperContext());
			appWork.Value = thread;
			bool drawn = true;
			while (true)
			{
				Action a = null;
				lock (gate)
				{
					int best = -1;
					for (int i = 0; i < queue.Count; i++)
						if (queue[i].due <= Now && (best < 0 || queue[i].due < queue[best].due || (queue[i].due == queue[best].due && queue[i].seq < queue[best].seq))) best = i;
					if (best >= 0) { a = queue[best].a; queue.RemoveAt(best); running = 1; }
					else if (drawn) { running = 0; long n = NextDelay(); Monitor.Wait(gate, n < 0 ? 50 : (int)Math.Min(n, 50)); continue; }
				}
				if (a == null) { drawn = true; a = OnIdle; if (a == null) continue; }
				else drawn = false;
				try { a(); }
				catch (Exception e) { lock (Crashes) Crashes.Add(e); Console.Error.WriteLine("main thread: " + e); }
			}
		}

		// Work the app itself started: everything queued from the main thread carries this value in its ExecutionContext
		// (Task.Run, timers, await continuations off the main thread), so a pool thread running it counts as busy.
		static int appThreads;
		static readonly AsyncLocal<object> appWork = new AsyncLocal<object>(c =>
		{
			if (!c.ThreadContextChanged || IsMainThread || (c.PreviousValue == null) == (c.CurrentValue == null)) return;
			Interlocked.Add(ref appThreads, c.CurrentValue != null ? 1 : -1);
		});

		/// <summary>Runs until nothing is queued (delayed posts excepted), nothing is pending (HTTP in flight) and no app work runs off the main thread.</summary>
		public static bool RunUntilIdle(int timeoutMs = 10000)
		{
			Start();
			var sw = Stopwatch.StartNew(); int quiet = 0;
			while (sw.ElapsedMilliseconds < timeoutMs)
			{
				bool idle;
				lock (gate) { idle = running == 0 && !queue.Exists(q => q.due <= Now); }
				idle = idle && Volatile.Read(ref Pending) <= 0 && Volatile.Read(ref appThreads) <= 0 && ThreadPool.PendingWorkItemCount == 0;
				quiet = idle ? quiet + 1 : 0;
				if (quiet >= 5) return true;
				Thread.Sleep(10);
			}
			return false;
		}

		sealed class LooperContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => MainLooper.Post(() => d(state));
			public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
			public override SynchronizationContext CreateCopy() => this;
		}
	}
}
