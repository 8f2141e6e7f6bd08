/*
 * Shows the app name and the build version, lets the player pick a 4x4, 5x5 or 6x6 board, and
 * starts MainPage with that size in the query string. StartMode=1 asks for a new game and
 * StartMode=2 asks to resume the stored one. In trial mode only the 4x4 size can start a new game;
 * larger sizes swap the New Game button for a marketplace purchase button. Each time the page is
 * shown, the Resume button is enabled only if BoardRepository reports a saved game.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.GamerServices;
using WP7Calcoolation.Data;

namespace WP7Calcoolation
{
	public partial class Intro : PhoneApplicationPage
	{
		/// <summary>
		/// Board side sent to MainPage; stays 4 until a radio button click changes it.
		/// </summary>
		int size = 4;
        private Version version;
        private string full;
        private string name;

		public Intro()
		{
			InitializeComponent();
            System.Reflection.AssemblyName assemblyName = new System.Reflection.AssemblyName(System.Reflection.Assembly.GetExecutingAssembly().FullName);
            version = assemblyName.Version;
            txtAppName.Text = "Cal·cool·ation";
            this.txtVersion.Text = string.Format("Version {0}.{1}.{2}", version.Major, version.Minor, version.Build);
        }

		private void btnNewGame_Click(object sender, RoutedEventArgs e)
		{
			// The saved game must go first: MainPage ignores the query string and resumes whenever
			// a previous game exists.
			BoardRepository.DeletePreviousGame();
			this.NavigationService.Navigate(new Uri(string.Format("/MainPage.xaml?StartMode=1&Size={0}", size), UriKind.Relative));
		}

		private void btnResumeGame_Click(object sender, RoutedEventArgs e)
		{
			this.NavigationService.Navigate(new Uri(string.Format("/MainPage.xaml?StartMode=2&Size={0}", size), UriKind.Relative));
		}

		private void btnPurchaseGame_Click(object sender, RoutedEventArgs e)
		{
			Guide.ShowMarketplace(Microsoft.Xna.Framework.PlayerIndex.One);
		}

		private void RadioButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.rbt4x4.IsChecked.Value)
			{
				size = 4;
			}
			else if (this.rbt5x5.IsChecked.Value)
			{
				size = 5;
			}
			else if (this.rbt6x6.IsChecked.Value)
			{
				size = 6;
			}

			// A 4x4 game is always allowed; 5x5 and 6x6 need the full version. For example, trial
			// mode with 6x6 selected hides New Game and shows Purchase.
			bool enableNewGame = (size == 4 || App.IsTrialMode == false);
			this.btnNewGame.Visibility = enableNewGame ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
			this.btnPurchase.Visibility = enableNewGame ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;

			// For example, size 5 loads "Images/5x5.png".
			this.imgSize.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(string.Format("Images/{0}x{0}.png", size), UriKind.Relative));
		}

		protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
		{
			base.OnNavigatedTo(e);
			// Rechecked on every visit, including a return from MainPage, which saves its board
			// when it is left.
			this.btnResumeGame.IsEnabled = BoardRepository.PreviousGameExists();
		}
	}
}
