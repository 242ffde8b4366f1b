/*
 * Builds the row template for a list of documents. Each item becomes a framed, coral grid of five
 * equal columns and two rows. The top row shows the client and FP. The bottom row shows date,
 * folio, total and balance. Every label reads its text by binding to a property of the item the
 * list assigns as binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Blue
{
    public partial class Consultas2 : ContentPage
    {
        /// <summary>
        /// Static factory. The lambda runs each time the list creates a cell, so each cell gets its
        /// own grid, labels and bindings rather than sharing one set of views.
        /// </summary>
        private static DataTemplate CreateDocumentTemplate()
        {
            return new DataTemplate(() =>
            {
                double mediumSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

                var grid = new Grid
                {
                    HeightRequest = 60,
                    BackgroundColor = Color.LightCoral
                };
                // Five star columns split the width equally, one fifth each. The two star rows
                // split the 60-unit height, roughly 30 each.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                var clienteLabel = new Label
                {
                    WidthRequest = 120,
                    HeightRequest = 80,
                    FontSize = mediumSize,
                    FontAttributes = FontAttributes.Bold
                };
                clienteLabel.SetBinding(Label.TextProperty, new Binding("Cliente"));
                Grid.SetRow(clienteLabel, 0);
                Grid.SetColumn(clienteLabel, 0);
                // Spanning columns 0 to 3 gives the client name four fifths of the top row. Column
                // 4 stays free for the FP label placed next.
                Grid.SetColumnSpan(clienteLabel, 4);
                grid.Children.Add(clienteLabel);

                var fpLabel = new Label
                {
                    FontSize = mediumSize,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.End
                };
                fpLabel.SetBinding(Label.TextProperty, new Binding("FP"));
                Grid.SetRow(fpLabel, 0);
                Grid.SetColumn(fpLabel, 4);
                grid.Children.Add(fpLabel);

                var fechaLabel = new Label
                {
                    HeightRequest = 80,
                    FontSize = mediumSize,
                    FontAttributes = FontAttributes.Bold
                };
                // The format shows a two-digit day, the abbreviated month name of the current
                // culture and a four-digit year.
                fechaLabel.SetBinding(Label.TextProperty, new Binding("Fecha", stringFormat: "{0:dd MMM yyyy}"));
                Grid.SetRow(fechaLabel, 1);
                Grid.SetColumn(fechaLabel, 0);
                // Fecha takes columns 0 and 1, Folio 2, Total 3 and Saldo 4, so the bottom row
                // fills all five columns.
                Grid.SetColumnSpan(fechaLabel, 2);
                grid.Children.Add(fechaLabel);

                var folioLabel = new Label
                {
                    HeightRequest = 80,
                    FontSize = mediumSize,
                    FontAttributes = FontAttributes.Bold
                };
                folioLabel.SetBinding(Label.TextProperty, new Binding("Folio"));
                Grid.SetRow(folioLabel, 1);
                Grid.SetColumn(folioLabel, 2);
                grid.Children.Add(folioLabel);

                var totalLabel = new Label
                {
                    HeightRequest = 80,
                    FontSize = mediumSize,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.End
                };
                // C2 formats with the current culture's currency symbol and two decimals. For
                // example, 1234.5 shows as $1,234.50 under en-US.
                totalLabel.SetBinding(Label.TextProperty, new Binding("Total", stringFormat: "{0:C2}"));
                Grid.SetRow(totalLabel, 1);
                Grid.SetColumn(totalLabel, 3);
                grid.Children.Add(totalLabel);

                var saldoLabel = new Label
                {
                    HeightRequest = 80,
                    FontSize = mediumSize,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.End
                };
                saldoLabel.SetBinding(Label.TextProperty, new Binding("Saldo", stringFormat: "{0:C2}"));
                Grid.SetRow(saldoLabel, 1);
                Grid.SetColumn(saldoLabel, 4);
                grid.Children.Add(saldoLabel);

                // IsClippedToBounds false lets content extend past the frame's rounded outline
                // instead of being cut at its corners.
                return new Frame
                {
                    Padding = new Thickness(5),
                    CornerRadius = 5,
                    IsClippedToBounds = false,
                    BorderColor = Color.DarkGray,
                    Content = grid
                };
            });
        }
    }
}
