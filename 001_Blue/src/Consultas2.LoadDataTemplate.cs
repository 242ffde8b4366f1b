/*
 * Builds the visual template for each row of a list of records: a light gray grid of five equal
 * columns and two equal rows, wrapped in a rounded frame with a green-yellow border. The top row
 * shows the bound Cliente and FP values, and the bottom row shows Fecha, Folio, Total and Saldo,
 * all resolved against each row's bound item.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Blue
{
    public partial class Consultas2 : ContentPage
    {
        /// <summary>
        /// The factory lambda runs each time the list needs a new row view, so every row gets its
        /// own grid and labels rather than sharing one set.
        /// </summary>
        private DataTemplate LoadDataTemplate() => new DataTemplate(() =>
        {
            Grid contenedor = new Grid
            {
                HeightRequest = 60,
                ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                     new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                     new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                     new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                     new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }

                },
                RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                                   new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                },
                BackgroundColor = Color.LightGray

            };

            Label nomcliente = new Label { WidthRequest = 120, HeightRequest = 80, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold };
            nomcliente.SetBinding(Label.TextProperty, "Cliente");
            // Children.Add takes column first, then row, so this places the name at column 0, row
            // 0.
            contenedor.Children.Add(nomcliente, 0, 0);
            // Spanning columns 0 to 3 gives the client name four fifths of the top row and leaves
            // column 4 for FP.
            Grid.SetColumnSpan(nomcliente, 4);

            Label lbl_FP = new Label { FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold };
            lbl_FP.SetBinding(Label.TextProperty, "FP");
            // End moves the whole label to the right edge of column 4.
            lbl_FP.HorizontalOptions = LayoutOptions.End;
            contenedor.Children.Add(lbl_FP, 4, 0);
            

            Label lbl_fecha = new Label { HeightRequest = 80, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold };
            // Shows day, abbreviated month name and four-digit year, with the month name taken
            // from the current culture.
            lbl_fecha.SetBinding(Label.TextProperty, new Binding("Fecha", stringFormat: "{0:dd MMM yyyy}"));
            contenedor.Children.Add(lbl_fecha, 0, 1);
            // Columns 0 and 1 hold the date, so Folio, Total and Saldo fill columns 2, 3 and 4.
            Grid.SetColumnSpan(lbl_fecha, 2);

            Label lbl_folio = new Label{HeightRequest = 80, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold};
            lbl_folio.SetBinding(Label.TextProperty, "Folio");
            contenedor.Children.Add(lbl_folio, 2, 1);
            Label lbl_total = new Label {HeightRequest = 80, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold};
            // C2 formats as currency with two decimals in the current culture, so 1234.5 shows as
            // $1,234.50 under en-US.
            lbl_total.SetBinding(Label.TextProperty, new Binding("Total", stringFormat: "{0:C2}"));
            // Right-aligning the text keeps the amounts flush with the right edge of their
            // columns.
            lbl_total.HorizontalTextAlignment = TextAlignment.End;
            contenedor.Children.Add(lbl_total, 3, 1);
            Label lbl_saldo = new Label { HeightRequest = 80, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)), FontAttributes = FontAttributes.Bold };
            lbl_saldo.SetBinding(Label.TextProperty, new Binding("Saldo", stringFormat: "{0:C2}"));
            lbl_saldo.HorizontalTextAlignment = TextAlignment.End;
            contenedor.Children.Add(lbl_saldo, 4, 1);
            return new Frame
            {
                Padding = 5,
                Content = contenedor,
                CornerRadius = 5,
                IsClippedToBounds = false,
                BorderColor = Color.GreenYellow
            };
        });
    }
}
