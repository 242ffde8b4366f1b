/*
 * Builds one list-item view: a rounded, bordered frame around a light-blue grid of five equal
 * columns and two equal rows. Six bold labels in the grid take their text from bindings to
 * "Cliente", "FP", "Fecha", "Folio", "Total" and "Saldo" on whatever object becomes the view's
 * binding context.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Blue
{
    public partial class Consultas2 : ContentPage
    {
        /// <summary>
        /// Each call returns a new, independent view, and binding paths are resolved only at
        /// runtime, so a missing property leaves its label blank instead of throwing.
        /// </summary>
        private static View CreateConsultaItemView()
        {
            // The platform's Medium label size is looked up once and shared by all six labels.
            double mediumFont = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

            // Star sizing gives each column a fifth of the width and each row half of the 60-unit
            // height, so labels requesting 80 are still held to their row.
            var grid = new Grid
            {
                HeightRequest = 60,
                BackgroundColor = Color.LightBlue,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            var clienteLabel = new Label
            {
                WidthRequest = 120,
                HeightRequest = 80,
                FontSize = mediumFont,
                FontAttributes = FontAttributes.Bold
            };
            clienteLabel.SetBinding(Label.TextProperty, "Cliente");
            // Spanning columns 0 to 3 leaves column 4 of the top row for the payment-form label.
            Grid.SetColumnSpan(clienteLabel, 4);
            grid.Children.Add(clienteLabel, 0, 0);

            var formaPagoLabel = new Label
            {
                FontSize = mediumFont,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.End
            };
            formaPagoLabel.SetBinding(Label.TextProperty, "FP");
            grid.Children.Add(formaPagoLabel, 4, 0);

            var fechaLabel = new Label
            {
                HeightRequest = 80,
                FontSize = mediumFont,
                FontAttributes = FontAttributes.Bold
            };
            // The month abbreviation follows the current culture; the format has an effect only
            // when Fecha is a formattable date value.
            fechaLabel.SetBinding(Label.TextProperty, "Fecha", stringFormat: "{0:dd MMM yyyy}");
            // Spanning two columns leaves columns 2, 3 and 4 of the bottom row for folio, total
            // and balance.
            Grid.SetColumnSpan(fechaLabel, 2);
            grid.Children.Add(fechaLabel, 0, 1);

            var folioLabel = new Label
            {
                HeightRequest = 80,
                FontSize = mediumFont,
                FontAttributes = FontAttributes.Bold
            };
            folioLabel.SetBinding(Label.TextProperty, "Folio");
            grid.Children.Add(folioLabel, 2, 1);

            var totalLabel = new Label
            {
                HeightRequest = 80,
                FontSize = mediumFont,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.End
            };
            // C2 uses the current culture's currency symbol with two decimals, e.g. 1234.5 shows
            // as $1,234.50 under en-US.
            totalLabel.SetBinding(Label.TextProperty, "Total", stringFormat: "{0:C2}");
            grid.Children.Add(totalLabel, 3, 1);

            var saldoLabel = new Label
            {
                HeightRequest = 80,
                FontSize = mediumFont,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.End
            };
            saldoLabel.SetBinding(Label.TextProperty, "Saldo", stringFormat: "{0:C2}");
            // The balance sits in column 4, directly under the payment form.
            grid.Children.Add(saldoLabel, 4, 1);

            // With clipping off, grid content may draw past the frame's rounded corners.
            return new Frame
            {
                Padding = new Thickness(5),
                CornerRadius = 5f,
                IsClippedToBounds = false,
                BorderColor = Color.GreenYellow,
                Content = grid
            };
        }
    }
}
