/*
 * Sets up a compiled XAML page whose list of records is drawn with a cell template built in code
 * rather than markup. The constructor attaches a ConsultasViewModel as the page's binding context,
 * loads the XAML, and then assigns the list's item template. Each item becomes a bordered frame
 * holding a two-row grid of bold labels. Each label is bound by property name to the item that
 * cell shows, so items need Cliente, FP, Fecha, Folio, Total and Saldo properties for the cells to
 * fill.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Xamarin.Essentials;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Blue.Models;
using Blue.Methods;

namespace Blue
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Consultas2 : ContentPage
	{
		public Consultas2 ()
		{
			// The view model is set before InitializeComponent, so bindings declared in the XAML
			// find their source as soon as those elements are created.
			BindingContext = new ConsultasViewModel ();
			InitializeComponent ();
            // This must come after InitializeComponent, since listViewconsultas is filled when the
            // XAML loads. Assigning here overrides any ItemTemplate the markup sets.
            listViewconsultas.ItemTemplate = new DataTemplate(() =>
            {
                // The factory runs for each cell the list creates, so every cell gets its own
                // labels. Their bindings have no explicit source and resolve against that cell's
                // item.
                var cliente = new Label { WidthRequest = 120, HeightRequest = 80, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold };
                cliente.SetBinding(Label.TextProperty, new Binding("Cliente"));

                var fp = new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.End };
                fp.SetBinding(Label.TextProperty, new Binding("FP"));

                var fecha = new Label { HeightRequest = 80, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold };
                // Renders as a two-digit day, abbreviated month name and four-digit year, using
                // the current culture's month names.
                fecha.SetBinding(Label.TextProperty, new Binding("Fecha", stringFormat: "{0:dd MMM yyyy}"));

                var folio = new Label { HeightRequest = 80, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold };
                folio.SetBinding(Label.TextProperty, new Binding("Folio"));

                var total = new Label { HeightRequest = 80, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.End };
                // C2 is currency with two decimals in the current culture; a Total of 1234.5 shows
                // as $1,234.50 under en-US.
                total.SetBinding(Label.TextProperty, new Binding("Total", stringFormat: "{0:C2}"));

                var saldo = new Label { HeightRequest = 80, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.End };
                saldo.SetBinding(Label.TextProperty, new Binding("Saldo", stringFormat: "{0:C2}"));

                // Children take left, right, top and bottom spans over five equal columns. In row
                // 0, Cliente spans columns 0–3 and FP takes column 4. In row 1, Fecha spans
                // columns 0–1, then Folio, Total and Saldo take one column each.
                return new Frame
                {
                    Padding = new Thickness(5),
                    CornerRadius = 5,
                    IsClippedToBounds = false,
                    BorderColor = Color.DarkGray,
                    Content = new Grid
                    {
                        HeightRequest = 60,
                        BackgroundColor = Color.LightSalmon,
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                        },
                        RowDefinitions =
                        {
                            new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                            new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                        },
                        Children =
                        {
                            { cliente, 0, 4, 0, 1 },
                            { fp, 4, 5, 0, 1 },
                            { fecha, 0, 2, 1, 2 },
                            { folio, 2, 3, 1, 2 },
                            { total, 3, 4, 1, 2 },
                            { saldo, 4, 5, 1, 2 }
                        }
                    }
                };
            });
        }
	}
}
