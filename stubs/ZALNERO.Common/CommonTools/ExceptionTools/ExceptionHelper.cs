// Stand-in for the maker's ZALNERO.Common.CommonTools.ExceptionTools.ExceptionHelper (library not in this
// repository).
using System;
using System.Diagnostics;
using System.Windows.Threading;

namespace ZALNERO.Common.CommonTools.ExceptionTools
{
    public static class ExceptionHelper
    {
        /// <summary>Writes the exception with its inner exceptions and stack traces to the trace listeners.</summary>
        public static void DumpException(Exception exception)
        {
            Trace.TraceError(exception.ToString());
        }

        /// <summary>The result of body, or of onException when body throws a TException.</summary>
        public static TResult TryCatchFinally<TResult, TException>(Func<TResult> body, Func<TResult> onException)
            where TException : Exception
        {
            try
            {
                return body();
            }
            catch (TException)
            {
                return onException();
            }
        }

        /// <summary>Reports an exception that no code caught on the UI thread (to the trace listeners) and leaves
        /// it unhandled, so the program ends as it would without the handler.</summary>
        public static void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            DumpException(e.Exception);
        }
    }
}
