/*
 * Starts the Xamarin.Forms app on a navigation stack rooted at Menu, and lazily provides one
 * shared SQLiteHelper backed by Pedidos.db3 in local application data.
 */
using System;

using Blue.Data;

using System.IO;

using Xamarin.Forms;


namespace Blue
{
    public partial class App : Application
    {
        static SQLiteHelper db;

        public App()
        {
            InitializeComponent();

            // Wrapping Menu in a NavigationPage lets later pages be pushed onto a stack.
            MainPage = new NavigationPage(new Menu());
        }

        public static SQLiteHelper SQLiteDB
        {
            get
            {
                // The first caller creates the helper, and later callers reuse that same instance.
                if (db == null)
                {
                    db = new SQLiteHelper(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                          , "Pedidos.db3"));
                }
                return db;
            }
        }


        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
