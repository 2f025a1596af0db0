/*
 * Holds the support types of a mixed native and managed module: load-failure exceptions, an opaque
 * native struct, and a singleton that runs registered cleanup callbacks once, on domain unload or
 * process exit.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CrtImplementationDetails {
internal class Progress {
	internal enum State {
		Uninitialized,
		Started,
		Completed
	}
}
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct LanguageSupport {
}
internal class ModuleLoadException : Exception {
	internal ModuleLoadException(string message) : base(message) {
	}
	internal ModuleLoadException(string message, Exception innerException) : base(message, innerException) {
	}
}
internal class ModuleLoadExceptionHandlerException : ModuleLoadException {
	internal ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException) {
		NestedException = nestedException;
	}
	internal Exception NestedException { get; }
}
internal class ModuleUninitializer {
	internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();
	private EventHandler handlers;
	private ModuleUninitializer() {
		AppDomain.CurrentDomain.DomainUnload += SingletonDomainUnload;
		AppDomain.CurrentDomain.ProcessExit += SingletonDomainUnload;
	}
	internal void AddHandler(EventHandler handler) {
		// Prepending makes callbacks run newest first: after adding A and then B, the list is B +
		// A, so B runs before A.
		handlers = handler + handlers;
	}
	private void SingletonDomainUnload(object source, EventArgs arguments) {
		EventHandler registered = handlers;
		// Clearing the list before invoking it means whichever of the two events fires second
		// finds null and runs nothing.
		handlers = null;
		registered?.Invoke(source, arguments);
	}
}
internal class ThisModule {
}
}
