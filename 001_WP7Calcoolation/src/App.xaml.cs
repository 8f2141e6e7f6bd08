using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.GamerServices;

namespace WP7Calcoolation
{
	public partial class App : Application
	{
		private bool phoneApplicationInitialized = false;

		public static bool IsTrialMode { get; set; }

		/// <summary>
		/// Thrown by Quit to end the app; Application_UnhandledException returns early for it, so
		/// it does not break into the debugger.
		/// </summary>
		class QuitException : Exception
		{
			public QuitException()
				: base()
			{
			}
		}
		/// <summary>
		/// Provides easy access to the root frame of the Phone Application.
		/// </summary>
		/// <returns>The root frame of the Phone Application.</returns>
		public PhoneApplicationFrame RootFrame { get; private set; }

		/// <summary>
		/// Constructor for the Application object.
		/// </summary>
		public App()
		{
			// Global handler for uncaught exceptions.
			UnhandledException += Application_UnhandledException;

			// Simulate trial mode while debugging.
			if (System.Diagnostics.Debugger.IsAttached)
			{
				// While a debugger is attached, the app runs as a trial so the trial restrictions
				// can be exercised.
				Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode = true;

				// Hide the frame rate counter
				Current.Host.Settings.EnableFrameRateCounter = false;
			}

			// Standard Silverlight initialization
			InitializeComponent();

			// Phone-specific initialization
			InitializePhoneApplication();
		}

		// Code to execute when the application is launching (eg, from Start)
		// This code will not execute when the application is reactivated
		private void Application_Launching(object sender, Microsoft.Phone.Shell.LaunchingEventArgs e)
		{
			RefreshTrialModeProperty();
		}

		// Code to execute when the application is activated (brought to foreground)
		// This code will not execute when the application is first launched
		private void Application_Activated(object sender, Microsoft.Phone.Shell.ActivatedEventArgs e)
		{
			RefreshTrialModeProperty();
		}

		// Code to execute when the application is deactivated (sent to background)
		// This code will not execute when the application is closing
		private void Application_Deactivated(object sender, Microsoft.Phone.Shell.DeactivatedEventArgs e)
		{
		}

		// Code to execute when the application is closing (eg, user hit Back)
		// This code will not execute when the application is deactivated
		private void Application_Closing(object sender, Microsoft.Phone.Shell.ClosingEventArgs e)
		{
		}

		// Code to execute if a navigation fails
		private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
		{
			if (System.Diagnostics.Debugger.IsAttached)
			{
				// A navigation has failed; break into the debugger
				System.Diagnostics.Debugger.Break();
			}
		}

		/// <summary>
		/// Exit Application
		/// </summary>
		public static void Quit()
		{
			throw new QuitException();
		}

		// Code to execute on Unhandled Exceptions
		private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
		{
			// This returns without setting Handled, so the exception still ends the application,
			// which is how Quit exits.
			if (e.ExceptionObject is QuitException)
			{
				return;
			}
			if (System.Diagnostics.Debugger.IsAttached)
			{
				// An unhandled exception has occurred; break into the debugger
				System.Diagnostics.Debugger.Break();
			}
		}

		public static void RefreshTrialModeProperty()
		{
			// Guide.IsTrialMode is copied into a static property so that pages can read it
			// cheaply; the copy stays stale until this is called again.
			App.IsTrialMode = Guide.IsTrialMode;
		}

		#region Phone application initialization

		// Avoid double-initialization
		// Do not add any additional code to this method
		private void InitializePhoneApplication()
		{
			if (phoneApplicationInitialized)
				return;

			// Create the frame but don't set it as RootVisual yet; this allows the splash
			// screen to remain active until the application is ready to render.
			RootFrame = new PhoneApplicationFrame();
			// The frame becomes the RootVisual only after the first navigation, so the splash
			// screen stays up until then.
			RootFrame.Navigated += CompleteInitializePhoneApplication;

			// Handle navigation failures
			RootFrame.NavigationFailed += RootFrame_NavigationFailed;

			phoneApplicationInitialized = true;
		}

		// Do not add any additional code to this method
		private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
		{
			// Set the root visual to allow the application to render
			if (RootVisual != RootFrame)
				RootVisual = RootFrame;

			// Remove this handler since it is no longer needed
			RootFrame.Navigated -= CompleteInitializePhoneApplication;
		}

		#endregion
	}
}
