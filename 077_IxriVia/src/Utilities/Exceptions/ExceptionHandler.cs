/*
 * Turns unhandled exceptions on Windows Forms threads and WPF dispatchers into message boxes and
 * decides whether the application keeps running. Both installed handlers go through
 * HandleException, which builds text from the whole inner-exception chain. It returns true only
 * when the user chose OK or the exception was a cancellation. A false result exits a Windows Forms
 * application or leaves a WPF exception unhandled. ExceptionEx returns the innermost exception of
 * a chain.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;

namespace IxriVia.Utilities.Exceptions
{
  public class ExceptionHandler
  {
    public static void Install()
    {
      // Removing first keeps a second Install call from adding the handler twice.
      System.Windows.Forms.Application.ThreadException -= DefaultExceptionHandler;
      System.Windows.Forms.Application.ThreadException += DefaultExceptionHandler;
      try
      {
        // This call throws once the thread has created windows; the empty catch keeps the
        // subscription above in effect.
        System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
      }
      catch
      {
      }
    }

    public static void Install(System.Windows.Application app)
    {
      app.DispatcherUnhandledException += DefaultExceptionHandlerWPF;
    }

    public static StringBuilder BuildExceptionMessage(Exception e, bool includeStackTrace = false)
    {
      var result = new StringBuilder();
      BuildExceptionMessage(e, result, includeStackTrace);
      return result;
    }


    public static void BuildExceptionMessage(Exception ex, StringBuilder result, bool includeStackTrace = false)
    {
      result.Append(ex.Message);
      Exception lastException = ex;

      // Appends each inner message on its own line: outer "A" with inner "B" gives "A \r\nB".
      while (ex.InnerException != null)
      {
        ex = ex.InnerException;
        result.Append(" \r\n");
        result.Append(ex.Message);
        lastException = ex;
      }

      // Tested on the innermost exception only; its loader exceptions are appended as further
      // lines.
      if (ex is System.Reflection.ReflectionTypeLoadException typeLoadEx && typeLoadEx.LoaderExceptions != null)
      {
        foreach (var f in typeLoadEx.LoaderExceptions)
        {
          result.Append(" \r\n");
          result.Append(f.Message);
        }
      }

      if (includeStackTrace)
      {
        // Only the innermost exception's stack trace is added.
        string stackTraceMessage = lastException.StackTrace;
        if (!string.IsNullOrEmpty(stackTraceMessage))
        {
          result.Append("\r\n");
          result.Append(stackTraceMessage);
        }
      }
    }

    public static bool HandleException(Exception e)
    {
      var r = System.Windows.Forms.DialogResult.Cancel;
      try
      {
        // These types and their subclasses count as fatal: their text includes the stack trace,
        // and the box offers Cancel to terminate.
        bool fatal = (e is System.NullReferenceException) || (e is System.AccessViolationException) || (e is System.DivideByZeroException) || (e is System.IndexOutOfRangeException) || (e is System.ArgumentException) || (e is System.OutOfMemoryException) || (e is System.InvalidOperationException) || (e is System.NotImplementedException);
        var msg = ExceptionHandler.BuildExceptionMessage(e, fatal).ToString();

        if (fatal)
        {
          r = System.Windows.Forms.MessageBox.Show(msg + "\n\nClick Cancel to terminate the application.", "Fatal error", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Error);
        }
        else if (e is System.OperationCanceledException || (e.InnerException is System.OperationCanceledException))
        {
          // A cancellation, direct or wrapped once, is accepted silently.
          r = System.Windows.Forms.DialogResult.OK;
        }
        else
        {
          r = System.Windows.Forms.MessageBox.Show(msg, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }
      }
      catch
      {
        try
        {
          // If building or showing the message fails, r stays Cancel, so the caller treats the
          // error as terminating.
          System.Windows.Forms.MessageBox.Show("Fatal Error", "Fatal Error. The application will terminate.", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }
        catch
        {
        }
      }
      
      return r == System.Windows.Forms.DialogResult.OK;
    }



    private static void DefaultExceptionHandler(object sender, ThreadExceptionEventArgs t)
    {
      if (!HandleException(t.Exception))
      {
        System.Windows.Forms.Application.Exit();
      }
    }

    private static void DefaultExceptionHandlerWPF(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
    {
      // On a false result Handled stays false, so this handler leaves the exception unhandled.
      if (HandleException(e.Exception))
      {
        e.Handled = true;
      }
    }
  }

  public static class ExceptionEx
  {
    public static Exception InnerExceptionRecursive(this Exception exception)
    {
      // Returns the argument itself when it has no inner exception.
      while (exception.InnerException != null)
      {
        exception = exception.InnerException;
      }
      return exception;
    }
  }

}
