using System.Diagnostics;
using Xunit;

// The Android stand-in keeps one process-wide host, and the app keeps its singletons (DataManager.Manager,
// LHQManager.Manager …) for the life of its process, as on a phone: each app test runs in a process of its own.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JallaTra.Tests.App
{
	/// <summary>An app test: skipped in the main test process, run by <see cref="AppTestProcess"/> in a process of its own.</summary>
	public sealed class AppFactAttribute : FactAttribute
	{
		public AppFactAttribute()
		{
			// Only a child started by RunsAlone has JALLATRA_TEST_CLASS set; everywhere else the
			// test is skipped.
			if (Environment.GetEnvironmentVariable("JALLATRA_TEST_CLASS") == null) Skip = "runs in a process of its own (AppTestProcess)";
		}
	}

	public class AppTestProcess
	{
		/// <summary>
		/// Each AppFact method becomes one case, named Type.Method for the vstest filter.
		/// </summary>
		public static IEnumerable<object[]> Tests => typeof(AppTestProcess).Assembly.GetTypes().SelectMany(t => t.GetMethods()
			.Where(m => m.IsDefined(typeof(AppFactAttribute), false)).Select(m => new object[] { t.FullName + "." + m.Name }));

		[Theory, MemberData(nameof(Tests))]
		public void RunsAlone(string test)
		{
			var run = new ProcessStartInfo("dotnet", $"vstest \"{typeof(AppTestProcess).Assembly.Location}\" --TestCaseFilter:\"FullyQualifiedName={test}\"")
				{ RedirectStandardOutput = true, RedirectStandardError = true };
			run.Environment["JALLATRA_TEST_CLASS"] = test;
			using var p = Process.Start(run);
			// stderr is read asynchronously while stdout is read to the end, so a full stderr pipe
			// cannot stall the child.
			var err = p.StandardError.ReadToEndAsync();
			var output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			// Exit code 0 is not enough on its own; the output must also report "Passed!".
			Assert.True(p.ExitCode == 0 && output.Contains("Passed!"), output + err.Result);
		}
	}
}
