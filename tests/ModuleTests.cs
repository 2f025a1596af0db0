/*
 * Tests module start, the exit lists, the lock and small interop helpers. Results come back from
 * child domains through AppDomain data. Exit callbacks log to an environment variable, which
 * outlives the domain. One case runs the test assembly as its own program under mono, beside a
 * copy of the back end that lacks its native libraries.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using CrtImplementationDetails;
using Xunit;

// Tests that change the module's global state run in a child AppDomain: statics are per domain,
// and unloading it runs the module's exit.
public unsafe class ModuleTests {
	/// <summary>
	/// A null applicationBase keeps the current base. The result is read before Unload, since the
	/// domain's data goes with it.
	/// </summary>
	static string InChildDomain(CrossAppDomainDelegate test, string applicationBase = null) {
		AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
		setup.ApplicationBase = applicationBase ?? setup.ApplicationBase;
		AppDomain domain = AppDomain.CreateDomain("child", null, setup);
		domain.DoCallBack(test);
		string result = (string)domain.GetData("result");
		AppDomain.Unload(domain);
		return result;
	}

	static void Result(string result) => AppDomain.CurrentDomain.SetData("result", result);

	/// <summary>
	/// Appends to a process-wide variable, so entries written during unload are still readable from
	/// the parent domain.
	/// </summary>
	static void Log(string entry) => Environment.SetEnvironmentVariable("BACKEND_EXIT_LOG", Environment.GetEnvironmentVariable("BACKEND_EXIT_LOG") + entry);
	static void AppDomainExit() => Log("a");
	static void ProcessExit() => Log("p");
	static void First() => Log("f");
	static void Middle() => Log("m");
	static void Last() => Log("l");
	static void Fail() => throw new InvalidOperationException("callback failed");

	static int AppDomainList(delegate*<void> function) {
		// Pins the per-domain list's size, end and begin, which _atexit_helper reads and updates
		// through pointers.
		fixed (uint* size = &Module1.__exit_list_size_app_domain)
		fixed (void*** end = &Module1.__onexitend_app_domain, begin = &Module1.__onexitbegin_app_domain) {
			return Module1._atexit_helper(function, size, end, begin);
		}
	}

	static int ProcessList(delegate*<void> function) {
		fixed (uint* size = &Module1.__exit_list_size)
		fixed (void*** end = &Module1.__onexitend_m, begin = &Module1.__onexitbegin_m) {
			return Module1._atexit_helper(function, size, end, begin);
		}
	}

	static void StartAndRegister() {
		// Touching Module1 runs its start. Each successful registration returns 0, so the sum is 0
		// when both succeed.
		int registered = AppDomainList(&AppDomainExit) + ProcessList(&ProcessExit);
		Result($"{Module1.isModuleInitialized} {Module1.perAppDomainInitState} {Module1.processInitialized} {registered}");
	}

	[Fact]
	public void Module_starts_on_first_use_and_runs_both_exit_lists_on_unload() {
		Environment.SetEnvironmentVariable("BACKEND_EXIT_LOG", null);
		Assert.Equal("1 Completed True 0", InChildDomain(StartAndRegister));
		// 'ap' shows that on unload the per-domain list runs before the process list.
		Assert.Equal("ap", Environment.GetEnvironmentVariable("BACKEND_EXIT_LOG"));
	}

	static void RegisterMany() {
		// A null function is refused with -1.
		int refused = AppDomainList(null);
		AppDomainList(&First);
		for (int i = 0; i < 33; i++) {
			AppDomainList(&Middle);
		}
		AppDomainList(&Last);
		Result($"{refused}");
	}

	[Fact]
	public void Exit_list_refuses_null_grows_past_32_and_runs_newest_first() {
		Environment.SetEnvironmentVariable("BACKEND_EXIT_LOG", null);
		Assert.Equal("-1", InChildDomain(RegisterMany));
		// Newest first: Last, then the 33 Middle entries, then First.
		Assert.Equal("l" + new string('m', 33) + "f", Environment.GetEnvironmentVariable("BACKEND_EXIT_LOG"));
	}

	static void LockLifecycle() {
		bool entered = Module1.TryEnterLock();
		bool held = Monitor.IsEntered(Module1.GetLockObject());
		bool exited = Module1.TryExitLock();
		bool handle = ((GCHandle)Module1.GetLockHandle()).Target == Module1.GetLockObject();
		// After two TerminateLock calls, entering and exiting fail and the handle reads null;
		// InitializeLock then succeeds again.
		Module1.TerminateLock();
		Module1.TerminateLock();
		Result($"{entered} {held} {exited} {handle} {Module1.TryEnterLock()} {Module1.TryExitLock()} {Module1.GetLockHandle() == null} {Module1.InitializeLock()}");
	}

	[Fact]
	public void Lock_lives_while_referenced() {
		Assert.Equal("True True True True False False True True", InChildDomain(LockLifecycle));
	}

	// Run as a program of its own, beside a Backend.dll whose native stand-ins are missing.
	static void Main() {
		try {
			// Calling DoNothing runs Module1's static constructor first, and a failure there
			// arrives wrapped in TypeInitializationException.
			Module1.DoNothing(null);
			Console.Write("started");
		} catch (TypeInitializationException e) {
			// Prints the inner exception's type and message, then whether that exception's own
			// inner exception is a TypeLoadException.
			Console.Write($"{e.InnerException.GetType().Name}: {e.InnerException.Message}{e.InnerException.InnerException is TypeLoadException}");
		}
	}

	[Fact]
	public void Failing_start_step_ends_in_ModuleLoadException_with_its_message() {
		string directory = Path.Combine(Path.GetTempPath(), "backend-without-stubs-" + Guid.NewGuid());
		Directory.CreateDirectory(directory);
		// Only the two assemblies are copied, so the native libraries the module calls are absent
		// from the new directory.
		foreach (string assembly in new[] { "Backend.dll", "Backend.Tests.exe" }) {
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assembly), Path.Combine(directory, assembly));
		}
		var start = new ProcessStartInfo("mono", Path.Combine(directory, "Backend.Tests.exe")) { UseShellExecute = false, RedirectStandardOutput = true };
		using (Process process = Process.Start(start)) {
			// The default-domain step fails, and its ModuleLoadException carries that step's
			// message and wraps a TypeLoadException.
			Assert.Equal("ModuleLoadException: The C++ module failed to load while attempting to initialize the default appdomain.\nTrue", process.StandardOutput.ReadToEnd());
		}
		Directory.Delete(directory, true);
	}

	static void CleanupAfterFailure() {
		AppDomainList(&Fail);
		LanguageSupport support;
		Module1.LanguageSupportConstruct(&support);
		try {
			// Cleanup runs the per-domain list, where Fail throws. Both exceptions then arrive in
			// one ModuleLoadExceptionHandlerException.
			Module1.Cleanup(&support, new Exception("load failed"));
			Result("no exception");
		} catch (ModuleLoadExceptionHandlerException e) {
			Result($"{e.InnerException.Message}, then {e.NestedException.Message}");
		}
		Module1.LanguageSupportDestruct(&support);
	}

	[Fact]
	public void Cleanup_that_fails_too_keeps_both_exceptions() {
		Assert.Equal("load failed, then callback failed", InChildDomain(CleanupAfterFailure));
	}

	static void Resets() {
		// Each reset puts its flag or state back to its starting value; running in a child domain
		// leaves the test domain's state alone.
		Module1.ResetModuleInitialized();
		Module1.ResetUninitialized();
		Module1.ResetAppDomainFlag();
		Module1.ResetVtableInitState();
		Module1.ResetProcessInitState();
		Module1.ResetPerAppDomainInitState();
		Module1.ResetNativeInitState();
		Result($"{Module1.isModuleInitialized} {Module1.isUninitialized} {Module1.appDomainFlag} {Module1.vtableInitState} {Module1.processInitState} {Module1.perAppDomainInitState} {Module1.nativeInitState}");
	}

	[Fact]
	public void Interop_helpers() {
		Guid guid = Guid.NewGuid();
		_GUID native;
		// The 16 bytes from Guid.ToByteArray are copied into the native GUID, and ToGuid must
		// rebuild the same value from them.
		Marshal.Copy(guid.ToByteArray(), 0, (IntPtr)(&native), 16);
		Assert.Equal(guid, Module1.ToGuid(&native));
		var doNothing = typeof(Module1).GetMethod("DoNothing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		// The method's metadata token, passed as a function pointer, must resolve to the entry
		// point the runtime reports.
		Assert.Equal(doNothing.MethodHandle.GetFunctionPointer(), (IntPtr)Module1.ResolveFunctionPointer((delegate*<void*>)doNothing.MetadataToken));
		Assert.Equal(0, Module1.DoNothing(null));
		Assert.True(Module1.IsOutsideLoaderLock());
		// The module has already started in the test domain, so it needs no further start.
		Assert.True(Module1.GetInitializationFlag());
		Assert.False(Module1.NeedsInitialization());
		Assert.Equal("0 0 False Uninitialized Uninitialized Uninitialized Uninitialized", InChildDomain(Resets));
	}
}
